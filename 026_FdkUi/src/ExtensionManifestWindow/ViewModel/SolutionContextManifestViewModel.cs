/*
 * Backs the extension manifest editor when the manifest belongs to the whole solution. The Icon,
 * PreviewImage and LicenseTerm setters store the value in the shared FdkManifestInfo. When the
 * value is not blank, each setter also registers, under the setting's name, an action that pairs
 * the user's source file with an absolute destination under the solution's VSIX folder, with
 * UpdateSettings as the callback that copies it. The setters then raise change notifications for
 * the dependent path properties so bound views refresh. Documentation is stored but never yields a
 * target path here.
 */
using Fdk.Common;
using Fdk.Common.FdkManifest;
using System.IO;

namespace Fdk.Ui.ExtensionManifestWindow.ViewModel
{
    public class SolutionContextManifestViewModel : FdkManifestControlViewModel
    {
        #region Fields/Properties
        public SolutionContextManifestViewModel(FdkManifestInfo fdkManifestInfo, string fdManifestFileName)
            : base(fdkManifestInfo, fdManifestFileName)
        {
        }

        /// <summary>
        /// Recomputed on every read from the current solution directory, so a solution in C:\S
        /// gives C:\S\VSIX\Image.
        /// </summary>
        private static string ImageFolderPath
        {
            get
            {
                return Path.Combine(SolutionUtilities.GetSolutionDirectory(), "VSIX", "Image");
            }
        }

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
                    // Path.Combine returns Icon unchanged when Icon is itself rooted, so the
                    // destination is then that path rather than one inside the image folder.
                    RegisterUpdateSettingAction("Icon", UpdateSettings, IconFileSystemPath, Path.Combine(ImageFolderPath, Icon));
                }
                OnPropertyChanged("IconPath");
                OnPropertyChanged("IconTargetPath");
            }
        }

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
                    RegisterUpdateSettingAction("PreviewImage", UpdateSettings, ImageFileSystemPath, Path.Combine(ImageFolderPath, PreviewImage));
                }
                OnPropertyChanged("PreviewImagePath");
                OnPropertyChanged("PreviewImageTargetPath");
            }
        }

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
                    // Unlike images, the license goes straight into the VSIX folder, so lic.txt
                    // becomes C:\S\VSIX\lic.txt for a solution in C:\S.
                    RegisterUpdateSettingAction("LicenseTerm", UpdateSettings, LicenseFileSystemPath, Path.Combine(SolutionUtilities.GetSolutionDirectory(), "VSIX", LicenseTerm));
                }
                OnPropertyChanged("LicenseTargetPath");
            }
        }

        public override string Documentation
        {
            get
            {
                return FdkManifestInfo.Documentation;
            }
            set
            {
                FdkManifestInfo.Documentation = value;
                // Only DocumentationTargetPath is notified, and in this context it stays empty.
                OnPropertyChanged("DocumentationTargetPath");
            }
        }
        #endregion

        #region ViewModel implementation

        /// <summary>
        /// Follows the base class's PackageSolutionAsOne option, so the advanced button is usable
        /// only when the solution is packaged as one extension.
        /// </summary>
        public override bool IsAdvancedBtnEnabled
        {
            get
            {
                return PackageSolutionAsOne;
            }
        }

        /// <summary>
        /// For solution context
        /// </summary>
        public override string HelpIndexTerm
        {
            get
            {
                return "Xdk.SolutionContext.VsixManifest.Editor";
            }
        }
        
        /// <summary>
        /// For solution context Is docmentation field used
        /// </summary>
        public override bool IsDocumenntationEnabled
        {
            get
            {
                return false;
            }
        }

        public override string LicenseTargetPath
        {
            get
            {
                // A null or empty term yields an empty string; any other value is resolved against
                // the solution directory at the time of the read.
                if (string.IsNullOrEmpty(LicenseTerm)) return string.Empty;
                return Path.Combine(SolutionUtilities.GetSolutionDirectory(), "VSIX", LicenseTerm);
            }
        }

        public override string IconTargetPath
        {
            get
            {
                if (string.IsNullOrEmpty(Icon)) return string.Empty;
                return Path.Combine(ImageFolderPath, Icon);
            }
        }

        public override string PreviewImageTargetPath
        {
            get
            {
                if (string.IsNullOrEmpty(PreviewImage)) return string.Empty;
                return Path.Combine(ImageFolderPath, PreviewImage);
            }
        }

        /// <summary>
        /// We don't have documentation field in xdkmanifest if PackageSolutionAsOne is checked
        /// </summary>
        public override string DocumentationTargetPath
        {
            get
            {
                // Empty whatever Documentation holds, in line with IsDocumenntationEnabled
                // returning false for this context.
                return string.Empty;
            }
        }

        /// <summary>
        /// Solution context level has PkgSolutionAsOne checkbox
        /// </summary>
        public override bool IschkBoxPkgSoluAsOneEnabled
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Helper methods
       
        /// <summary>
        /// Update image path
        /// </summary>
        /// <param name="orginalFilePath">User selected original file path</param>
        /// <param name="outputFilePath">Path we will update to</param>
        private static void UpdateSettings(string orginalFilePath, string outputFilePath)
        {
            // Copies only when the source file exists and the destination is absolute, so a
            // missing source or a relative destination makes the registered action do nothing.
            if (File.Exists(orginalFilePath) && Path.IsPathRooted(outputFilePath))
                FileSystemHelper.CopyFile(orginalFilePath, outputFilePath);
        }
        #endregion
    }
}
