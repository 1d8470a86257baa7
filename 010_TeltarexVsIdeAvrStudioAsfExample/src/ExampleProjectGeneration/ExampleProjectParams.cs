/*
 * Holds the bindable settings for creating an example project. Each setter stores its value and
 * raises a change notification under the matching name constant, so bound views refresh. The
 * creation type starts as the first entry, "Create New Solution". While that choice is selected,
 * setting ProjectName also copies the name into SolutionName. Solution editing starts disabled,
 * project-name editing starts enabled, and deleting an existing main file starts on.
 */
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Utils;
using System.Collections.Generic;
using System.Linq;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
    public class ExampleProjectParams : ViewModelBase<ExampleProjectParams>
    {
        #region Param
        private string _projectName;
        private string _projectDirectory;
        private string _solutionName;
        private string _deviceName;
        private string _asfVersion;

        /// <summary>
        /// These strings are the names passed to NotifyPropertyChanged, so listeners must compare
        /// against them rather than against the property names.
        /// </summary>
        public const string ProjectNameProp = "ProjectName";
        public const string ProjectDirectoryProp = "ProjectDirectory";
        public const string SolutionNameProp = "SolutionName";
        public const string DeviceNameProp = "DeviceName";
        public const string CreationTypeProp = "CreationType";
        public const string AsfVersionProp = "AsfVersion";

        public ExampleProjectParams()
        {
            IsSolutionEnabled = false;
            DeleteExistingMainFile = true;
        }

        public bool DeleteExistingMainFile { get; set; }

        public string DistributionId { get; set; }

        public string AsfVersion
        {
            get { return _asfVersion; }
            set
            {
                _asfVersion = value;
                NotifyPropertyChanged(AsfVersionProp);
            }
        }

        /// <summary>
        /// App Name of the project that need to be created
        /// </summary>
        public string ProjectName
        {
            get
            {
                return _projectName;
            }

            set
            {
                _projectName = value;
                // This is an ordinal string comparison. Under "Add to Solution" the solution name
                // is left untouched, and SolutionName's notification fires before ProjectName's.
                // Switching the creation type later does not resync the two names.
                if (SelectedCreationType == CreateNewSolutionText)
                    SolutionName = _projectName;
                NotifyPropertyChanged(ProjectNameProp);
            }
        }

        /// <summary>
        /// Location(EntryPath) of Project
        /// </summary>
        public string ProjectDirectory
        {
            get
            {
                return _projectDirectory;
            }

            set
            {
                _projectDirectory = value;
                NotifyPropertyChanged(ProjectDirectoryProp);
            }
        }

        public string SolutionName
        {
            get
            {
                return _solutionName;
            }

            set
            {
                _solutionName = value;
                NotifyPropertyChanged(SolutionNameProp);
            }
        }

        public string DeviceName
        {
            get
            {
                return _deviceName;
            }

            set
            {
                _deviceName = value;
                NotifyPropertyChanged(DeviceNameProp);
            }
        }

        public string SelectedCreationType
        {
            get { return _selectedCreationType; }
            set
            {
                _selectedCreationType = value;
                NotifyPropertyChanged(CreationTypeProp);
            }
        }

        /// <summary>
        /// Unlike most properties here, this one raises no change notification.
        /// </summary>
        public bool IsSolutionEnabled { get; set; }

        public bool IsProjectNameEnabled
        {
            get { return _isProjectNameEnabled; }
            set
            {
                _isProjectNameEnabled = value;
                NotifyPropertyChanged("IsProjectNameEnabled");
            }
        }

        public IList<string> CreationTypes
        {
            get { return _creationTypes; }
        }

        /// <summary>
        /// A static list shared by every instance; its order matters because the first entry is the
        /// default creation type.
        /// </summary>
        private static readonly IList<string> _creationTypes = new List<string>
                                                               {
                                                                   CreateNewSolutionText,
                                                                   AddToSolutionText
                                                               };

        public const string AddToSolutionText = "Add to Solution";
        public const string CreateNewSolutionText = "Create New Solution";
        #endregion Params

        #region Private Variables
        /// <summary>
        /// The static list is initialized before any instance exists, so this always starts as
        /// "Create New Solution".
        /// </summary>
        private string _selectedCreationType = _creationTypes.First();
        private bool _isProjectNameEnabled = true;
        #endregion
    }
}
