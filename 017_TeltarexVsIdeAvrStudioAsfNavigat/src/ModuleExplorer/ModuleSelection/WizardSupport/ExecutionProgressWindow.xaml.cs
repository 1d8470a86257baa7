namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.WizardSupport
{
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using global::Asf.Service.Interface;

    using Microsoft.VisualStudio.PlatformUI;

    /// <summary>
    /// Interaction logic for ExecutionProgressWindow.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ExecutionProgressWindow : DialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionProgressWindow" /> class.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        public ExecutionProgressWindow(string projectName)
        {
            this.InitializeComponent();

            // A null project name is shown as an empty string rather than failing the format.
            this.Title = string.Format(Navigator.Resources.ApplicationBuilderProjectEditorExecutionWindowTitle, projectName ?? string.Empty);

            // Indicate that the window has not finished its execution yet.
            this.OperationComplete = false;

            // Closing is cancelled until OperationComplete is set to true, so the user cannot
            // dismiss the window mid-operation; the caller must set it before calling Close.
            this.Closing += this.OnWindowClosing;

            this.InitializeProgress();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [operation complete].
        /// </summary>
        /// <value>
        /// <c>true</c> if [operation complete]; otherwise, <c>false</c>.
        /// </value>
        public bool OperationComplete { get; set; }

        /// <summary>
        /// Sets the progress.
        /// </summary>
        /// <param name="percentage">The percentage.</param>
        /// <param name="statusMessage">The status message.</param>
        public void SetProgress(int percentage, string statusMessage)
        {
            this.SetProgressPercentage(percentage);
            this.SetProgressText(statusMessage);
        }

        /// <summary>
        /// Gets the progress percentage.
        /// </summary>
        /// <returns>Progress percentage.</returns>
        public int GetProgressPercentage()
        {
            int progress = 0;

            // The read is marshalled to the UI thread so worker threads can call this; the bar
            // value is a double and is rounded, so 42.6 reads back as 43.
            this.progressBar.Dispatcher.Invoke(
                    delegate
                    {
                        progress = (int)System.Math.Round(this.progressBar.Value);
                    });

            return progress;
        }

        /// <summary>
        /// Sets the progress percentage.
        /// </summary>
        /// <param name="percentage">The percentage.</param>
        public void SetProgressPercentage(int percentage)
        {
            // Values outside 0 to 100 are dropped silently rather than clamped, so the bar keeps
            // its last valid value.
            if (percentage >= 0 && percentage <= 100)
            {
                // Invoke runs synchronously at Render priority, so the calling thread waits until
                // the new value is applied on the UI thread.
                this.progressBar.Dispatcher.Invoke(
                    DispatcherPriority.Render,
                    new System.Action(delegate { this.progressBar.Value = percentage; }));
            }
        }

        /// <summary>
        /// Sets the progress text.
        /// </summary>
        /// <param name="statusMessage">The status message.</param>
        public void SetProgressText(string statusMessage)
        {
            // A null or empty message leaves the previous status text in place instead of clearing
            // it.
            if (!string.IsNullOrEmpty(statusMessage))
            {
                this.textStatus.Dispatcher.Invoke(
                    DispatcherPriority.Render,
                    new System.Action(() => this.textStatus.Text = statusMessage));
            }
        }

        /// <summary>
        /// Initializes the progress.
        /// </summary>
        private void InitializeProgress()
        {
            this.progressBar.Minimum = 0;
            this.progressBar.Maximum = 100;
            this.progressBar.Value = 0;
        }

        /// <summary>
        /// Called when [window closing].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs args)
        {
            // Blocks every close attempt, including the title-bar close button, while the
            // operation is still running.
            args.Cancel = !this.OperationComplete;
        }
    }
}
