using Fdk.Common;
using Fdk.Common.FdkManifest;
using Fdk.Ui.ViewModelUtils;
using System;
using System.IO;
using System.Windows.Forms;

namespace Fdk.Ui.ExtensionManifestWindow.ViewModel
{
    /// <summary>
    /// Manifest editor view model for a single project; copied images and licence are added to the
    /// project under its VSIX folder.
    /// </summary>
    public class ProjectContextManifestViewModel : FdkManifestControlViewModel
    {
        #region Fields/Properties
        private readonly ProjectItemsInfo _projectItemInfo;
        private readonly EnvDTE.Project _project;

        public ProjectContextManifestViewModel(FdkManifestInfo fdkManifestInfo, string fdManifestFileName, EnvDTE.Project project)
            : base(fdkManifestInfo, fdManifestFileName)
        {
            _project = project;
            // Project items are read once here, so files added to the project after the editor
            // opens are not seen by the documentation check.
            _projectItemInfo = ProjectUtilities.PopulateSourceFilesInProject(_project);
            DocBrowseButtonClick = new RelayCommand<EventArgs>(DocBrowseButtonClickHandler);
            DocClearButtonClick = new RelayCommand<EventArgs>(DocClearButtonClickHandler);
        }

        private string ImageFolderPath
        {
            get
            {
                // Example: a project in C:\Proj gives C:\Proj\VSIX\Image.
                return Path.Combine(ProjectUtilities.GetProjectDirectory(_project), "VSIX", "Image");
            }
        }

        /// <summary>
        /// The relative path to the icon image from the project container directory
        /// </summary>
        public override string Icon
        {
            get
            {
                return FdkManifestInfo.Icon;
            }
            set
            {
                FdkManifestInfo.Icon = value;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // Registered only for a non-blank value; clearing the icon leaves any earlier
                    // registered copy action in place. The destination is relative, and
                    // UpdateProjectItem prefixes it with VSIX, giving VSIX\Image\<icon>.
                    RegisterUpdateSettingAction("Icon", UpdateProjectItem, IconFileSystemPath, Path.Combine("Image", Icon));
                }
                OnPropertyChanged("IconPath");
                OnPropertyChanged("IconTargetPath");
            }
        }

        /// <summary>
        /// The relative path to the preview image
        /// </summary>
        public override string PreviewImage
        {
            get
            {
                return FdkManifestInfo.PreviewImage;
            }
            set
            {
                FdkManifestInfo.PreviewImage = value;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // The preview image follows the same layout as the icon, ending up under
                    // VSIX\Image in the project.
                    RegisterUpdateSettingAction("PreviewImage", UpdateProjectItem, ImageFileSystemPath, Path.Combine("Image", PreviewImage));
                }
                OnPropertyChanged("PreviewImagePath");
                OnPropertyChanged("PreviewImageTargetPath");
            }
        }

        /// <summary>
        /// The relative path to the license term
        /// </summary>
        public override string LicenseTerm
        {
            get
            {
                return FdkManifestInfo.License;
            }
            set
            {
                FdkManifestInfo.License = value;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // The licence lands directly under VSIX with no Image folder, which matches
                    // LicenseTargetPath.
                    RegisterUpdateSettingAction("LicenseTerm", UpdateProjectItem, LicenseFileSystemPath, LicenseTerm);
                }
                OnPropertyChanged("LicenseTargetPath");
            }
        }
        
        /// <summary>
        /// The relative path to the Documentation from the project container directory
        /// </summary>
        public override string Documentation
        {
            get
            {
                return FdkManifestInfo.Documentation;
            }
            set
            {
                // No copy action is registered for documentation because it must already be a
                // project item, which the browse handler enforces.
                FdkManifestInfo.Documentation = value;
                OnPropertyChanged("DocumentationTargetPath");
            }
        }
        #endregion

        #region ViewModel implementation
        
        /// <summary>
        /// Button is enabled only in packaging
        /// </summary>
        public override bool IsAdvancedBtnEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Project context
        /// </summary>
        public override string HelpIndexTerm
        {
            get
            {
                return "Xdk.VsixManifest.Editor";
            }
        }
        
        /// <summary>
        /// Is documentation field is used
        /// </summary>
        public override bool IsDocumenntationEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The Original path to the license term
        /// </summary>
        public override string LicenseTargetPath
        {
            get
            {
                // An empty licence yields an empty path rather than the bare VSIX folder.
                if (string.IsNullOrEmpty(LicenseTerm)) return string.Empty;
                return Path.Combine(ProjectUtilities.GetProjectDirectory(_project), "VSIX", LicenseTerm);
            }
        }

        /// <summary>
        /// The full path to the icon image
        /// </summary>
        public override string IconTargetPath
        {
            get
            {
                if (string.IsNullOrEmpty(Icon)) return string.Empty;
                return Path.Combine(ImageFolderPath, Icon);
            }
        }

        /// <summary>
        /// The full path to the preview image
        /// </summary>
        public override string PreviewImageTargetPath
        {
            get
            {
                if (string.IsNullOrEmpty(PreviewImage)) return string.Empty;
                return Path.Combine(ImageFolderPath, PreviewImage);
            }
        }

        /// <summary>
        /// The full path to the Documentation
        /// </summary>
        public override string DocumentationTargetPath
        {
            get
            {
                if (string.IsNullOrEmpty(Documentation)) return string.Empty;
                // Documentation is stored relative to the project directory, not to VSIX, unlike
                // the other target paths.
                return Path.Combine(ProjectUtilities.GetProjectDirectory(_project),Documentation);
            }
        }

        /// <summary>
        /// Project level doesn't have pkg and soluation as one 
        /// </summary>
        public override bool IschkBoxPkgSoluAsOneEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Browse action handler
        /// </summary>
        private void DocBrowseButtonClickHandler(EventArgs obj)
        {
            string file = GetFileFromUser(DocFilter);
            if (string.IsNullOrEmpty(file)) return;
            // The comparison is against the item list captured in the constructor, so a file just
            // added to the project is rejected until the editor is reopened.
            if (!IsIncludedInProject(file))
            {
                MessageBox.Show("The selected documentation file is not a project item, please add it to the project first",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Stored relative to the project directory so the manifest does not depend on where
            // the project sits on disk.
            Documentation = GetRelativePath(file, ProjectUtilities.GetProjectDirectory(_project));
            // Raised explicitly because the Documentation setter only notifies
            // DocumentationTargetPath.
            OnPropertyChanged("Documentation");
        }

        /// <summary>
        /// Clear action handler
        /// </summary>
        private void DocClearButtonClickHandler(EventArgs obj)
        {
            // The setter already raises DocumentationTargetPath; the extra notification below
            // repeats it.
            Documentation = string.Empty;
            OnPropertyChanged("Documentation");
            OnPropertyChanged("DocumentationTargetPath");
        }
        #endregion

        #region Action handlers

        /// <summary>
        /// Update the project item
        /// </summary>
        /// <param name="srcPath"></param>
        /// <param name="destRelativePath"></param>
        private void UpdateProjectItem(string srcPath, string destRelativePath)
        {
            // A missing source file is skipped without any error, so a stale or already relative
            // path adds nothing.
            if(File.Exists(srcPath))
            ProjectUtilities.AddItemToProject(_project, srcPath, Path.Combine("VSIX",destRelativePath));
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Determine if the file specified in the full path is included in the projec
        /// </summary>
        private bool IsIncludedInProject(string fullPathToFile)
        {
            //ignore slash type
            foreach (string s in _projectItemInfo.ProjectItems.Keys)
            {
                // Slashes are normalised and case ignored, so C:\A\doc.txt matches c:/a/doc.txt.
                if (s.Replace("\\", "/").Equals(fullPathToFile.Replace("\\", "/"), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
