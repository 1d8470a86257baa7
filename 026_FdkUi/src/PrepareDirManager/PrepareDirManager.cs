using System.Collections.Generic;
using System.IO;
using EnvDTE;
using Fdk.ActionBase;
using Fdk.ActionBase.ActionExecutors;
using FDK.Validator;
using Microsoft.VisualStudio.Shell;
using Fdk.VsixGenerator.VsixPackageManager;
using Fdk.Common;
using Fdk.Common.FdkManifest;
using Fdk.Common.OutputLogger;
using Fdk.DataProvider.DataModel;
using Fdk.DataProvider.ProjectSettingsSaver;

namespace Fdk.Ui.PrepareDirManager
{
    /// <summary>
    /// Template for packaging. The subclass supplies the manifest checks, its creation, the user
    /// dialog and validation; this class orders them and builds the VSIX.
    /// </summary>
    public abstract class PrepareDirManager
    {
        #region properties and derivative class methods
        
        public bool IsAutomationContext { get; protected set; }

        //Do not need to dispose
        public VsixPackageManager VsixPackageManager;

        protected abstract string BuildType { get; set; }
        protected abstract bool CheckIfFdkManifestMetaDataExists();
        protected abstract void CreateFdkManifestMetaData();
        protected abstract bool CollectFdkManifestMetaDataFromUser();
        protected abstract bool Validate();

        public FdkManifestInfo FdkManifestInfo
        {
            // Created on first read, so setting it to null gives an empty manifest the next time
            // it is read.
            get { return _fdkManifestInfo ?? (_fdkManifestInfo = new FdkManifestInfo()); }
            set { _fdkManifestInfo = value; }
        }

        #endregion

        #region private members
        private DTE _dte;
        private FdkManifestInfo _fdkManifestInfo;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fdkManifestInfo">FdkManifest info object to be used when no UI, as in automation</param>
        /// <param name="isAutomationContext">Continue packaging even if nothing is provided in user input when this flag is true</param>
        protected PrepareDirManager(FdkManifestInfo fdkManifestInfo = null, bool isAutomationContext = false)
        {
            IsAutomationContext = isAutomationContext;
            _dte = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(DTE)) as DTE;
            FdkManifestInfo = fdkManifestInfo;
        }

        public virtual bool ShowManifestUIAndCheckUserNotCancelled()
        {
            return CreateFdkManifestIfDoesntExists();
        }

        public virtual IEnumerable<ErrorTask> Package()
        {
            return GenerateExtension();
        }

        protected virtual IEnumerable<ErrorTask> GenerateExtension()
        {
            InitializeLogging();
            var errorTasks = new List<ErrorTask>();
            // Validator messages are added even when validation fails, so warnings and errors both
            // reach the caller.
            var result = Validate();
            errorTasks.AddRange(PackageValidator.ErrorList); //Show Warnings
            if (result)
            {
                errorTasks.AddRange(VsixPackageManager.Package());
            }
            return errorTasks;
        }

        /// <summary>
        /// Starts the rebuild that the XDK settings ask for before packaging.
        /// </summary>
        /// <returns>true when a rebuild was started: packaging goes on when it is done.</returns>
        public virtual bool PerformRebuild()
        {
            if (!XdkSettingsContext.RebuildAndExport || _dte == null)
            {
                return false;
            }
            _dte.ExecuteCommand(BuildType, string.Empty);
            return true;
        }

        #region protected helper methods
        /// <summary>
        /// Create FdkManifest if doesn't exists, prefill the inputs if possible
        /// </summary>
        /// <returns></returns>
        protected virtual bool CreateFdkManifestIfDoesntExists()
        {
            // Does "extension.xdkmanifest" exist? If not, create it.
            if (!CheckIfFdkManifestMetaDataExists())
            {
                CreateFdkManifestMetaData();
            }
            // Automation skips the dialog and always continues; otherwise the dialog result
            // decides it.
            return IsAutomationContext || CollectFdkManifestMetaDataFromUser();
        }

        /// <summary>
        /// Pass in the IFdkProject with all the FdkManifestInfo UI specific changes
        /// </summary>
        /// <param name="projectName"></param>
        /// <returns></returns>
        protected IFdkProject ConstructDummyAsfExampleProjectContributor(string projectName)
        {
            var fdkProject = new AsfExampleProjectContributor
            {
                ProjectName = projectName,
                Version = FdkManifestInfo.Version,
                Name = FdkManifestInfo.Name,
                ShortName = FdkManifestInfo.ShortName,
                Org = FdkManifestInfo.Org,
                Author = FdkManifestInfo.Author,
                HelpUrl = FdkManifestInfo.GettingStartedGuide,
                Description = FdkManifestInfo.Description,
                UniqueId = FdkManifestInfo.Id
            };
            bool boolAllUsers;
            // A missing or unparsable AllUsers value counts as false.
            var res = bool.TryParse(FdkManifestInfo.AllUsers, out boolAllUsers);
            fdkProject.AllUsers = res && boolAllUsers;
            return fdkProject;
        }
        #endregion

        #region private utility methods
        /// <summary>
        /// Creates the parents before the child, from the root down; each existing level is left as
        /// it is.
        /// </summary>
        internal static void CreateDirectory(DirectoryInfo instance)
        {
            if (instance.Parent != null)
            {
                CreateDirectory(instance.Parent);
            }
            if (!instance.Exists)
            {
                instance.Create();
            }
        }

        private static void InitializeLogging()
        {
            FdkPackageOutputLogger.Activate(); //Initialize outputwindow
            FdkPackageOutputLogger.Clear(); // Empty the output window
            ErrorListManager.ClearErrorListProvider(); //Clear Error list
        }
        #endregion
    }
}
