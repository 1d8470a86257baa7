/*
 * View model for choosing a project's ASF version. It holds the version list, the selected version
 * with its description, and the project's upgrade flag. Setting SelectedVersion applies and saves
 * the new version at once, unless the project has selected modules and the upgrade flag is on; in
 * that case the selection is kept and UpgradeTriggered is raised so an outside handler can run the
 * upgrade. Reading AvailableVersions can write a version into the project.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version
{
    using System;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Studio.Services;
    using AsfVersion = Studio.Services.AsfVersion;

    public class AsfVersionsModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Stored as passed in; AsfVersionConversion passes every known version, not only installed
        /// ones.
        /// </summary>
        private readonly IEnumerable<AsfVersion> installedVersions = null;
        private readonly AsfProject projectNode;
        private readonly string extensionId = string.Empty;

        // Initialize to null to force event for first time.
        private AsfVersion selectedVersion = null;
        private string selectedVersionDescription = null;

        /// <summary>
        /// The setter runs here with the field still null. A non-null version is therefore applied
        /// and saved, while a null version equals the field and returns early.
        /// </summary>
        public AsfVersionsModel(IEnumerable<AsfVersion> installedVersions, AsfVersion selectedVersion, AsfProject projectNode, string extensionId)
        {
            this.installedVersions = installedVersions;
            this.projectNode = projectNode;
            this.extensionId = extensionId;
            this.SelectedVersion = selectedVersion;
        }

        public AsfProject ProjectNode
        {
            get { return this.projectNode; }
        }

        public IEnumerable<AsfVersion> InstalledVersions
        {
            get { return this.installedVersions; }
        }

        /// <summary>
        /// Has a side effect: when the project has no version text, the last listed version is
        /// written into the project and the full list is returned. With an upgrade pending, the
        /// list is cut so it starts at the project's current version. For example, [3.1, 3.2, 3.3]
        /// with the project on 3.2 gives [3.2, 3.3]; if the project's version text is not in the
        /// list, the result is empty.
        /// </summary>
        public IEnumerable<AsfVersion> AvailableVersions
        {
            get
            {
                var asfVersionInProject = this.GetAsfVersionInProject();
                if (asfVersionInProject == null)
                {
                    if (InstalledVersions.Count() > 0)
                    {
                        projectNode.SetAsfVersionText(InstalledVersions.LastOrDefault().VersionText);
                    }

                    return this.InstalledVersions;
                }

                if (!this.AreAnyModulesSelectedInProject() || !this.TriggerUpgrade)
                {
                    return this.InstalledVersions;
                }

                return this.InstalledVersions.SkipWhile((v) => v.VersionText != asfVersionInProject);
            }
        }

        public AsfVersion SelectedVersion
        {
            get { return this.selectedVersion; }
            set
            {
                if (this.selectedVersion == value)
                {
                    return;
                }

                // The first assignment always applies directly. After that, for example, with the
                // flag on and modules selected, choosing a new version leaves selectedVersion
                // unchanged and only raises UpgradeTriggered.
                if (this.selectedVersion == null || !this.VersionChangeRequiresUpgrade())
                {
                    this.UpdateVersion(value);
                    this.SaveVersionInProject();
                }
                else
                {
                    this.RaiseUpgradeTriggered(value, this.projectNode.ProjectName);
                }
            }
        }

        /// <summary>
        /// Virtual so that subclasses can replace it. Reads false when there is no project.
        /// </summary>
        public virtual bool TriggerUpgrade
        {
            get
            {
                return this.projectNode != null && this.projectNode.GetTriggerUpgradeFlag();
            }

            // Setting true stores true. Setting false asks the user first, and the flag clears
            // only if they confirm. AvailableVersions is then refreshed because its filter depends
            // on the flag.
            set
            {
                if (this.projectNode != null)
                {
                    this.projectNode.SetTriggerUpgradeFlag(this.GetUsersConfirmation(value));
                    this.RaisePropertyChanged("AvailableVersions");
                }
            }
        }

        /// <summary>
        /// Dereferences the new value's Description, and raises VersionChanged only after the field
        /// and the description are updated.
        /// </summary>
        private void UpdateVersion(AsfVersion value)
        {
            this.selectedVersion = value;
            this.RaisePropertyChanged("SelectedAsfVersion");
            this.SelectedVersionDescription = selectedVersion.Description;

            if (this.VersionChanged != null)
            {
                this.VersionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the selected version's text as the dependent extension version for extensionId.
        /// Does nothing when there is no project.
        /// </summary>
        public void SaveVersionInProject()
        {
            if (this.projectNode == null)
            {
                return;
            }

            this.projectNode.UpdateDependentExtensionVersion(this.extensionId, this.selectedVersion.VersionText);
        }

        /// <summary>
        /// An upgrade is needed only when both the flag is on and at least one module is selected.
        /// </summary>
        private bool VersionChangeRequiresUpgrade()
        {
            return this.TriggerUpgrade && this.AreAnyModulesSelectedInProject();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<EventArgs> VersionChanged;

        public event EventHandler<UpgradeTriggeredEventArgs> UpgradeTriggered;

        public string SelectedVersionDescription
        {
            get
            {
                return this.selectedVersionDescription;
            }

            set
            {
                this.selectedVersionDescription = value;
                this.RaisePropertyChanged("SelectedVersionDescription");
            }
        }

        /// <summary>
        /// Virtual so the project queries can be overridden in derived models.
        /// </summary>
        protected virtual bool AreAnyModulesSelectedInProject()
        {
            return this.projectNode.HasSelectedModules(this.extensionId);
        }

        protected virtual string GetAsfVersionInProject()
        {
            return this.projectNode.GetAsfVersionText();
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void RaiseUpgradeTriggered(AsfVersion targetVersion, string projectName)
        {
            if (this.UpgradeTriggered != null)
            {
                this.UpgradeTriggered(this, new UpgradeTriggeredEventArgs(targetVersion, projectName));
            }
        }

        /// <summary>
        /// The result becomes the new flag value. A true input stays true. For a false input, the
        /// dialog defaults to No, and a No or no answer keeps the flag true; only Yes returns
        /// false. Without a dialog service the result is false.
        /// </summary>
        private bool GetUsersConfirmation(bool isChecked)
        {
            if (isChecked)
            {
                return true;
            }

            var dialogService = ATServiceProvider.DialogService;
            var studioInfoService = ATServiceProvider.StudioInfoService;

            if (dialogService != null)
            {
                var result = dialogService.ShowDialog(null, "Disabling this option is NOT recommended as it would put your project into an unstable state, when changing the Version without proper upgrade.\nDo you wish to continue ?", 
                    studioInfoService != null ? studioInfoService.DisplayName : "Teltarex Studio", DialogButtonSet.YesNo, DialogIcon.Question, DialogButton.No);

                if (result == DialogButton.No || result == null)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
