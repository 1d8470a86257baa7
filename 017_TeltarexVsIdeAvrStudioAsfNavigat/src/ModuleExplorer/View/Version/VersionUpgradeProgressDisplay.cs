namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version
{
    using System;
    using VersionManagement;
    using ModuleSelection.Wizard;
    using ModuleSelection.WizardSupport;
    using Utils.Windows;

    /// <summary>
    /// Manages the display of the progress window for the process of updating the version to a newer one.
    /// </summary>
    internal class VersionUpgradeProgressDisplay
    {
        #region Fields

        /// <summary>
        /// Represents the progress window.
        /// </summary>
        private ExecutionProgressWindow progressWindow;

        /// <summary>
        /// Stores the starting point for reporting progress incrementally. Used because the progress is reported in sequential steps.
        /// </summary>
        private int startingPointForIncrementalProgress;

        /// <summary>
        /// Represents the percentage allotted for a task with fixed progress.
        /// </summary>
        private const int percentageAllottedForOperationProgress = 25;

        #endregion

        #region Public Methods and Operators
        /// <summary>
        /// Constructs an instance of <see cref="VersionUpgradeProgressDisplay"/> class with the given progress window title.
        /// </summary>
        /// <param name="sequence">Progress will be displayed for this version upgrade sequence</param>
        /// <param name="progressTitle">A title that will be put on the progress window</param>
        public VersionUpgradeProgressDisplay(AsfVersionUpgradeSequence sequence, string progressTitle)
        {
            // The window is created here, but it is shown only when the upgrade sequence raises
            // UpgradeStarted.
            progressWindow = new ExecutionProgressWindow(progressTitle);
            progressWindow.SetDteMainWindowAsOwner();
        }
        #endregion

        #region methods

        /// <summary>
        /// Binds the progress bar w.r.t. Version Upgrade Events.
        /// </summary>
        /// <param name="versionUpgradeSequence">Progress will be displayed for this version upgrade sequence</param>
        public void SetupProgressForVersionUpgradeEvents(AsfVersionUpgradeSequence versionUpgradeSequence)
        {
            // BeginInvoke queues the action on the progress window's dispatcher and returns
            // without waiting, so the thread raising the event keeps running.
            Action<Action> runInUIThread = (Action action) =>
            {
                this.progressWindow.Dispatcher.BeginInvoke(new Action(() => action()));
            };

            Action<int, string> updateProgress = (int percent, string status) =>
            {
                this.progressWindow.SetProgress(percent, status);
            };

            versionUpgradeSequence.UpgradeStarted += (s, args) =>
                {
                    runInUIThread(() =>
                    {
                        // ShowModal is reached only through the dispatcher queue, so the modal
                        // loop runs on the window's UI thread and does not block the thread
                        // raising the upgrade events.
                        this.progressWindow.ShowModal();
                    });
                };

            versionUpgradeSequence.UpgradeCompleted += (s, args) =>
                {
                    // Closing goes through the same dispatcher queue, so it runs after the queued
                    // ShowModal call has started.
                    runInUIThread(() => this.CloseProgressWindow());
                };

            versionUpgradeSequence.BackupStarted += (s, args) =>
            {
                // The fixed percentages rise in event order: 5, 25, 30, 35, 50, 75, 100.
                updateProgress(5, "Backing up project...");
            };

            versionUpgradeSequence.BackupCompleted += (s, args) =>
            {
                updateProgress(percentageAllottedForOperationProgress, "Backup complete.");
            };

            versionUpgradeSequence.ReloadProjectStarted += (s, args) =>
            {
                updateProgress(percentageAllottedForOperationProgress, "Reloading project...");
            };

            versionUpgradeSequence.ReloadProjectEnded += (s, args) =>
            {
                updateProgress(30, "Reload project complete.");
            };

            versionUpgradeSequence.CheckingForMissingModules += (s, args) =>
            {
                updateProgress(35, "Checking for missing modules in target ASF version...");
            };

            versionUpgradeSequence.OperationStatusChanged += (s, args) =>
            {
                // Progress from an operation is mapped into a 25-point band that starts at
                // startingPointForIncrementalProgress. Until a removal or add phase starts, that
                // starting point is 0, so the band is 0 to 25.
                this.ShowOperationProgress(args.PercentCompleted, args.StatusText);
            };

            versionUpgradeSequence.RemoveModulesFromPreviousVersionStarted += (s, args) =>
            {
                updateProgress(50, "Removing ASF modules from project...");
                // This is set right after the phase starts, so later OperationStatusChanged events
                // map into 50 to 75. That band ends where the removal-complete value of 75 sits.
                this.startingPointForIncrementalProgress = 50;
            };

            versionUpgradeSequence.RemoveModulesFromPreviousVersionCompleted += (s, args) =>
            {
                updateProgress(75, "Removal of ASF modules from project complete.");
            };

            versionUpgradeSequence.AddModulesInNewVersionStarted += (s, args) =>
            {
                updateProgress(75, "Adding ASF modules from target ASF version...");
                // Moves the band to 75 to 100, so full operation progress meets the final value of
                // 100.
                this.startingPointForIncrementalProgress = 75;
            };

            versionUpgradeSequence.AddModulesInNewVersionCompleted += (s, args) =>
            {
                updateProgress(100, "Add ASF modules from target ASF version complete.");
            };
        }

        /// <summary>
        /// Closes the progress window.
        /// </summary>
        private void CloseProgressWindow()
        {
            // OperationComplete is set before Close, so it already holds when the window handles
            // its closing.
            this.progressWindow.OperationComplete = true;
            this.progressWindow.Close();
        }

        /// <summary>
        /// Shows the progress of an operation that completes between 0-100 percentage.
        /// </summary>
        /// <param name="percentage">Percentage of Operation completed.</param>
        /// <param name="status">Operation status message</param>
        private void ShowOperationProgress(int percentage, string status)
        {
            // For example, 60 percent of an operation scales to 15, so with a starting point of 50
            // the bar shows 65.
            int scaledPercentage = this.RescaleProgress(percentage, percentageAllottedForOperationProgress);
            this.progressWindow.SetProgress(this.startingPointForIncrementalProgress + scaledPercentage, status);
        }

        /// <summary>
        /// Rescales the progress between [0,100] into a new range
        /// </summary>
        /// <param name="percentage">Percentage progress between [0-100]</param>
        /// <param name="maxValue">The size of the new range</param>
        /// <returns>The progress value scaled to new range</returns>
        private int RescaleProgress(int percentage, int maxValue)
        {
            // Math.Round rounds halves to even by default. For example, 50 percent of 25 is 12.5,
            // which gives 12, and 10 percent gives 2.5, which gives 2.
            return (int)Math.Round((percentage / 100.0) * maxValue);
        }
        #endregion
    }
}
