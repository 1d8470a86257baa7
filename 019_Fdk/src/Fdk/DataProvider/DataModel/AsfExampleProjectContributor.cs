/*
 * Holds the settings for creating an example project and checks them before creation. The solution
 * mode in SelectedSolutionType drives the rest. Its setter fills ProjectPath and SolutionName from
 * the open solution or from the default base folder. ProjectPath's setter then stores the location
 * through the shared settings saver, except when adding to a solution.
 * GetDefaultProjectNameForProjectCreation proposes a free name, and ValidateProjectInfo runs its
 * checks in a fixed order, ending with confirmation dialogs that may save and close the open
 * solution. The IDE's DTE object supplies the open solution for the name checks and the dialog
 * checks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using Teltarex.Studio.Services;
using Fdk.Common;
using Fdk.DataProvider.ProjectSettingsSaver;
using Microsoft.VisualStudio.Shell;
using Teltarex.VsIde.AvrStudio.Utils;

namespace Fdk.DataProvider.DataModel
{
    public partial class AsfExampleProjectContributor : FdkExampleProject
    {
        #region Private fields

        private string _uniqueId = string.Empty;
        private string _name = string.Empty;
        private string _shortName = string.Empty;
        private string _org = string.Empty;
        private string _description = string.Empty;
        private string _helpUrl = string.Empty;
        private string _caption = string.Empty;
        /// <summary>
        /// Device and series keep these defaults until a caller assigns other values.
        /// </summary>
        private string _device = "atxmega128a1";
        private string _deviceSeries = "mega";
        private string _projectName = "";
        /// <summary>
        /// Empty means not yet chosen. The ProjectPath getter then fills it from the open solution
        /// or from the default base folder, and keeps that result.
        /// </summary>
        private string _projectPath = "";
        private bool _isProjectDirectoryCreated = true;
        /// <summary>
        /// Empty means not yet chosen, and the SolutionName getter fills it on first read.
        /// </summary>
        private string _solutionName = "";
        private string _asfXmlPath = "";
        /// <summary>
        /// Exposed through IsSolutionNameEnabled. The SelectedSolutionType setter sets it false
        /// when adding to the open solution and true otherwise.
        /// </summary>
        private bool _isSolutionnameEnabled = true;
        private string _asfVersion = "";
        /// <summary>
        /// Starts as the CreateNewSolution text, but it is assigned straight to the field, so the
        /// setter's path and name updates do not run at construction.
        /// </summary>
        private string _selectedSolutionType = "Create New Solution";
        private string _toolChain = "";
        private string _sourcePath = @"Source/Framework";
        private string _configPath = @"Config";
        private string _version = @"1.0";
        private string _author = @"Example Vendor";

        /// <summary>
        /// Every mode comparison uses these two texts. All of them are ordinal and case-sensitive
        /// except the one in CanCloseExistingSolution, which ignores case.
        /// </summary>
        private const string CreateNewSolution = "Create New Solution";
        private const string AddToSolution = "Add to Solution";

        /// <summary>
        /// Unlike the other string fields, this one stays null until BoardId is assigned.
        /// </summary>
        private string _boardId;
        #endregion

        #region Contrete implementation of IFdkProject

        public override Common.Globals.ProjectTypes ProjectType { get { return Common.Globals.ProjectTypes.AsfExampleProject; } }

        public override string UniqueId
        {
            get
            {
                return _uniqueId;
            }

            set
            {
               _uniqueId = value;
            }
        }

        public override string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        public override string ShortName
        {
            get
            {
                return _shortName;
            }

            set
            {
                _shortName = value;
            }
        }

        public override string Org
        {
            get
            {
                return _org;
            }

            set
            {
                _org = value;
            }
        }

        public override string Description
        {
            get
            {
                return _description;
            }

            set
            {
                _description = value;
            }
        }

        public override string HelpUrl
        {
            get
            {
                return _helpUrl;
            }

            set
            {
                _helpUrl = value;
            }
        }

        public override string Caption
        {
            get
            {
                return _caption;
            }

            set
            {
                _caption = value;
            }
        }

        public override string Device
        {
            get
            {
                return _device;
            }

            set
            {
                _device = value;
            }
        }

        public override string DeviceSeries {
            get
            {
                return _deviceSeries;
            }

            set
            {
                _deviceSeries = value;
            }
        }

        public override string ProjectName
        {
            get
            {
                return _projectName;
            }

            set
            {
                _projectName = value;
            }
        }

        public override string ProjectPath
        {
            get
            {
                // Lazy default. In add-to-solution mode, when a solution directory is found, the
                // path is that directory; in every other case it falls back to the default base
                // folder. The result is cached in the field, so later mode changes do not affect
                // it unless a setter assigns a new path.
                if (string.IsNullOrEmpty(_projectPath))
                {
                    if (SelectedSolutionType.Equals(AddToSolution) && !string.IsNullOrEmpty(SolutionUtilities.GetSolutionDirectory()))
                    {
                        _projectPath = SolutionUtilities.GetSolutionDirectory();
                    }
                    else
                    {
                        _projectPath = GetDefaultBaseFolderForProjectCreation();
                    }
                }

                return _projectPath;
            }

            set
            {
                _projectPath = value;
                // The save runs on every assignment, including those made by the
                // SelectedSolutionType setter. When it goes ahead it reads the getter, so an empty
                // assignment is replaced by the computed default before it is stored.
                SaveNewFdkProjectSettings();
            }
        }

        public override bool IsProjectDirectoryCreated
        {
            get
            {
                return _isProjectDirectoryCreated;
            }

            set
            {
                _isProjectDirectoryCreated = value;
            }
        }

        public override string SolutionName
        {
            get
            {
                // On first read, add-to-solution mode takes the open solution's name and every
                // other mode takes the current ProjectName. If ProjectName is still empty, the
                // field stays empty and the lookup repeats on the next read.
                if (string.IsNullOrEmpty(_solutionName))
                {
                    if (SelectedSolutionType.Equals(AddToSolution))
                    {
                        _solutionName = SolutionUtilities.GetSolutionName();
                    }
                    else{
                        _solutionName = ProjectName;
                    }
                }

                return _solutionName;
            }

            set
            {
                _solutionName = value;
            }
        }
       
        public override string AsfXmlPath
        {
            get
            {
                return _asfXmlPath;
            }

            set
            {
                _asfXmlPath = value;
            }
        }

        public bool IsSolutionNameEnabled {

            get
            { 
                return _isSolutionnameEnabled;
            }
            set
            {
                _isSolutionnameEnabled = value;
            }
        }

        public override string AsfVersion
        {
            get
            {
                return _asfVersion;
            }

            set
            {
                _asfVersion = value;
            }
        }

        public bool IsSolutionComboEnabled { get; set; }

        public string SelectedSolutionType
        {
            get
            {
                return _selectedSolutionType;
            }

            set
            {
                // The mode is stored before ProjectPath is assigned. That assignment triggers
                // SaveNewFdkProjectSettings, which reads the new mode and skips saving in
                // add-to-solution mode.
                _selectedSolutionType = value;
                // The comparison is ordinal, so any text other than the exact AddToSolution
                // string, a differently cased one included, takes the new-solution branch.
                if (value.Equals(AddToSolution))
                {
                    ProjectPath = SolutionUtilities.GetSolutionDirectory();
                    SolutionName = SolutionUtilities.GetSolutionName();
                    _isSolutionnameEnabled = false;
                }
                else
                {
                    ProjectPath = GetDefaultBaseFolderForProjectCreation();
                    // ProjectName is copied at this moment. Once the copy is non-empty, later
                    // changes to the project name do not reach the solution name.
                    SolutionName = ProjectName;
                    _isSolutionnameEnabled = true;
                }
            }
        }

        public string SelectedToolChain
        {
            get
            {
                return _toolChain;
            }

            set
            {
                _toolChain = value;
            }
        }

        public override string ProjectLanguageName { get { return "CandCPP"; } }

        public override string ProjectTemplateFileName
        {
            get
            {
                return "AVRGCC";
            }
        }

        public override bool AllUsers { get; set; }

        public override string BoardId
        {
            get
            {
                return _boardId;
            }

            set
            {
                _boardId = value;
            }
        }

        public override string SourcePath
        {
            get
            {
                return _sourcePath;
            }

            set
            {
                _sourcePath = value;
            }
        }

        public override string ConfigPath
        {
            get
            {
                return _configPath;
            }

            set
            {
                _configPath = value;
            }
        }
        public override string Version
        {
            get
            {
                return _version;
            }

            set
            {
                _version = value;
            }
        }
        public override string Author
        {
            get
            {
                return _author;
            }

            set
            {
                _author = value;
            }
        }

        /// <summary>
        /// Set after the user agrees to close the open solution, so later validations on this
        /// object skip that dialog.
        /// </summary>
        private bool DisplayCloseSolutionDialog { get; set; }

        /// <summary>
        /// Plays the same role for the add-to-solution confirmation.
        /// </summary>
        private bool DisplayAddToSolutionDialog { get; set; }

        /// <summary>
        /// Builds the name from projName plus a numeric suffix that starts at 1. It reads
        /// ProjectPath, which may compute the default path, and creates that folder first if it is
        /// missing.
        /// </summary>
        public string GetDefaultProjectNameForProjectCreation(string projName)
        {
            if (!Directory.Exists(ProjectPath))
            {
                Directory.CreateDirectory(ProjectPath);
            }

            // Example with projName App. If a folder App1 exists under ProjectPath, index moves to
            // 2. If App2 has no folder, is not a project in the solution and has no App2.cproj,
            // the loop breaks and App2 is returned.
            int index = 1;
            string szProjectNameWithIndex = string.Empty;

            // The loop ends only through the break, after a candidate has passed the folder check.
            while (true)
            {
               
                string szProjectName = string.Format("{0}{1}", projName, index);
                if (!Directory.Exists(Path.Combine(ProjectPath, szProjectName)))
                {
                    szProjectNameWithIndex = szProjectName;
                    // While the candidate matches a project already in the solution, the suffix
                    // keeps growing until the name is free there.
                    while (!IsProjectNameUnique(szProjectNameWithIndex))
                    {
                        szProjectNameWithIndex = string.Format("{0}{1}", projName, index);
                        ++index;
                    }

                    // The candidate is then checked in the same way against .cproj files directly
                    // in ProjectPath.
                    while (IsProjectNameExistsInTheProjectDirectory(szProjectNameWithIndex))
                    {
                        szProjectNameWithIndex = string.Format("{0}{1}", projName, index);
                        ++index;
                    }

                    // A name changed by the loops above may now match an existing folder. In that
                    // case continue skips the increment below, and the outer loop resumes from the
                    // current index instead of returning the name.
                    if (Directory.Exists(Path.Combine(ProjectPath, szProjectNameWithIndex)))
                    {
                        continue;
                    }
                    break;
                }

                index++;
            }

            return szProjectNameWithIndex;
        }

        /// <summary>
        /// Stops at the first failing check and puts its message in reason. The name and path
        /// checks come first and the two dialog checks come last, so the user is asked only once
        /// everything else passes. Validation has side effects: CanCreateDirectory may create
        /// ProjectPath, and CanCloseExistingSolution may save and close the open solution.
        /// </summary>
        public bool ValidateProjectInfo(out string reason)
        {
            reason = string.Empty;

            if (!ProjectCreationValidator.ValidateProjectName(ProjectName))
            {
                reason = "Invalid Project Name";
                return false;
            }

            if (!ProjectCreationValidator.ValidateProjectLocation(ProjectPath))
            {
                reason = "Please enter a valid project path";
                return false;
            }

            if (IsProjectNameExistsInTheProjectDirectory(ProjectName))
            {
                reason = string.Format("A project with name {0} already exixts in the directory {1} ", ProjectName, ProjectPath);
                return false;
            }

            if (!ProjectCreationValidator.UniqueProjectInProjectDirectory(ProjectPath, ProjectName))
            {
                reason = string.Format("Project with the name  {0} AlreadyExists", ProjectName);
                return false;
            }

            if (!IsProjectNameUnique(ProjectName))
            {
                reason = string.Format("A project with the name {0} already exixts in the solution, Please choose a different name", ProjectName);
                return false;
            }
            //check szBaseDir is valid or can be created
            if (!CanCreateDirectory(ProjectPath))
            {
                reason = "The location entered is invalid.";
                return false;
            }

            // When the user declines either dialog, the result is false and reason stays empty.
            if (!CanAddedToTheExistingSolution())
            {
                return false;
            }

            if (!CanCloseExistingSolution())
            {
                return false;
            }
         
            return true;
        }

        /// <summary>
        /// Saves the base folder to the settings file.
        ///  </summary>
        private void SaveNewFdkProjectSettings()
        {
            // Any exception is swallowed, so a failed save never propagates out of the ProjectPath
            // setter.
            try
            {
                IFdkProjectSettingsSaver saver = FdkProjectSettingsContext.FdkProjectSettingsSaver;
                if (saver == null || SelectedSolutionType == AddToSolution)
                {
                    //If Add to solution is selected then the properties would already existing in existing .studio7project file.
                    return;
                }

                // SaveProjectLocation takes no argument, so the path reaches the saver only
                // through the static ProjectLocation, which is set first.
                FdkProjectSettingsContext.ProjectLocation = ProjectPath;
                saver.SaveProjectLocation();
            }
            catch (Exception)
            {
                
            }
            
        }

        /// <summary>
        /// Checks for duplicate project names to be added to the solution
        /// </summary>
        /// <param name="newProjectName"></param>
        /// <returns></returns>
        private static bool IsProjectNameUnique(string newProjectName)
        {
            // Returns true when no DTE object or no solution with projects is available. Otherwise
            // it compares the name with each top-level project's name, ignoring case, so App1 and
            // app1 clash.
            try
            {
                EnvDTE.DTE dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
                if (dte?.Solution != null && dte.Solution.Count > 0)
                {
                    foreach (var item in dte.Solution.Projects)
                    {
                        if (item is EnvDTE.Project)
                        {
                            var proName = (item as EnvDTE.Project).Name;
                            if (newProjectName.Equals(proName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is reported to the status service when that service is available.
                // Then throw; rethrows the same exception with its original stack, so validation
                // stops with it.
                IStatusReportService statusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

                if (statusReportService != null)
                {
                    statusReportService.ReportStatus(new Status(14000, StatusSeverity.Serious, @"Could not check if the project name is unique for the given solution.", ex.InnerException));
                }
                throw;
            }

            return true;
        }

        /// <summary>
        /// Checks if the project directory already has a project with the same name.
        /// </summary>
        /// <param name="projName"></param>
        /// <returns></returns>
        private bool IsProjectNameExistsInTheProjectDirectory(string projName)
        {
            // Only a .cproj file directly in ProjectPath counts. For example, App1 matches
            // ProjectPath\App1.cproj but not a file inside an App1 subfolder.
            string szCprojName = projName + ".cproj";
            return (File.Exists(Path.Combine(ProjectPath, szCprojName)));
        }

        /// <summary>
        /// If a Solution is already opened by the studio and the user wants to create Example Project , user is promted with a dialog asking for confirmation to save and close opened solution.
        /// </summary>
        /// <returns>True denoting User chose "Yes". False denotes User chose "No".</returns>
        private bool CanCloseExistingSolution()
        {
            try
            {
                if (DisplayCloseSolutionDialog)
                {
                    //If this was already chosen, then no need to dispaly the same message again.
                    return true;
                }

                // Obtain Dte object
                var dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

                // The dialog appears only when a solution with projects is open and the mode
                // equals CreateNewSolution, compared without regard to case. In every other case
                // the method returns true without asking.
                if (dte?.Solution != null && dte.Solution.Count > 0 && String.Equals(SelectedSolutionType, CreateNewSolution, StringComparison.InvariantCultureIgnoreCase))
                {
                    IDialogService dialogService = ATServiceProvider.DialogService;
                    // The dialog's owner is the single active window, falling back to the main
                    // window, or null when there is no WPF application object.
                    Window activeWindow = Application.Current != null ? (Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive) ?? Application.Current.MainWindow) : null;

                    if (dialogService.ShowDialog(activeWindow, "The current solution would be saved and closed. Would you like to continue ?", "Save and Close current solution ?", DialogButtonSet.YesNo) == DialogButton.No)
                    {
                        return false;
                    }
                    // Close(true) saves the solution before closing it. The flag is set only after
                    // that, so a declined dialog is shown again on the next validation.
                    dte.Solution.Close(true);
                    DisplayCloseSolutionDialog = true;
                    return true;
                }
            }
            catch (Exception ex)
            {
                IStatusReportService statusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

                if (statusReportService != null)
                {
                    statusReportService.ReportStatus(new Status(14000, StatusSeverity.Serious, @"Could not check if the studio already has solution opened.", ex.InnerException));
                }
                throw ex;
            }
            return true;
    }

        private bool CanAddedToTheExistingSolution()
        {
            // Once the user has confirmed, later calls return true without asking. Declining
            // leaves the flag false, so the next validation asks again.
            if (DisplayAddToSolutionDialog)
            {
                return true;
            }
            if (SelectedSolutionType.Equals(AddToSolution))
            {
                // Obtain Dte object
                var dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

                if (dte?.Solution != null && dte.Solution.Count > 0)
                {
                    IDialogService dialogService = ATServiceProvider.DialogService;
                    Window activeWindow = Application.Current != null ? (Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive) ?? Application.Current.MainWindow) : null;
                    // The message names the current ProjectPath, which the SelectedSolutionType
                    // setter set to the solution directory when this mode was chosen.
                    string addToSolutionMessage = string.Format("Are you sure you want to create this Example Project in the folder \" {0} \" ? This project will be added to your existing solution.", ProjectPath);
                    if (dialogService.ShowDialog(activeWindow, addToSolutionMessage, "Add to the current solution ?", DialogButtonSet.YesNo) == DialogButton.No)
                    {
                        return false;
                    }
                    DisplayAddToSolutionDialog = true;
                    return true;
                }
            }
            // With no open solution, or in any other mode, nothing is asked and the check passes.
            return true;
        }

        /// <summary>
        /// A rooted path that does not exist is created here as a side effect.
        /// </summary>
        private static bool CanCreateDirectory(string dirName)
        {
            // Example results: a missing C:\Work is created and gives true. An existing relative
            // path gives true and a missing relative one gives false. Any path that starts with a
            // backslash gives false even when it exists.
            bool canCreateDirectory = true;
            try
            {
                if (!Directory.Exists(dirName))
                {
                    if (Path.IsPathRooted(dirName))
                    {
                        if (!Directory.CreateDirectory(dirName).Exists)
                        {
                            canCreateDirectory = false;
                        }
                    }
                    else
                    {
                        canCreateDirectory = false;
                    }
                }

                if (dirName.StartsWith("\\"))
                {
                    canCreateDirectory = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an invalid path or denied access, is reported to the status
                // service when that service is available, and the method returns false instead of
                // throwing.
                IStatusReportService statusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

                if (statusReportService != null)
                {
                    statusReportService.ReportStatus(new Status(12000, StatusSeverity.Error, string.Format("Failed to create project directory {0}", ex.Message), ex.InnerException));
                }
                canCreateDirectory = false;
            }
            return canCreateDirectory;
        }
        #endregion
    }
}
