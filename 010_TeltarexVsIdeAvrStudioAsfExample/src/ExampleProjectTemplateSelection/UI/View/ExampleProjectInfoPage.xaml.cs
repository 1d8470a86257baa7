using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Asf.Service.Interface;

using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Properties;

using Ionic.Zip;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.View
{
    /// <summary>
    /// Interaction logic for ExampleProjectInfoPage.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ExampleProjectInfoPage : UserControl
    {
        private ExampleProjectInfo _exampleProjectInfo;

        public ExampleProjectInfoPage()
        {
            InitializeComponent();
            this.DataContextChanged += ExampleProjectInfoPageDataContextChanged;
        }

        void ExampleProjectInfoPageDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _exampleProjectInfo = this.DataContext as ExampleProjectInfo;

            if (_exampleProjectInfo != null)
            {
                ShowOrHideKitInformation(_exampleProjectInfo);
            }
        }

        private void ShowOrHideKitInformation(ExampleProjectInfo projectInfo)
        {
            bool isKitImagePathAvailable = !String.IsNullOrEmpty(projectInfo.ProjectKitImage);
            bool isHelpLinkPageUrlAvailable = !String.IsNullOrEmpty(projectInfo.ExampleProjectHelpPageUrl);
            bool isHelpLinkPagePathAvailable = !String.IsNullOrEmpty(projectInfo.ExampleProjectHelpPagePath);
            
            // Hidden rather than Collapsed, so the panels keep their layout space when absent.
            KitInformationPanel.Visibility = isKitImagePathAvailable ? Visibility.Visible : Visibility.Hidden;
            HelpLinkPanel.Visibility = isHelpLinkPageUrlAvailable ? Visibility.Visible : Visibility.Hidden;
            OfflineHelpLinkPanel.Visibility = isHelpLinkPagePathAvailable ? Visibility.Visible : Visibility.Hidden;
        }

        private void OnMouseLeftButtonDownForLinkNavigation(object sender, MouseButtonEventArgs e)
        {
            DisplayWebPage(sender);
        }

        private void DisplayWebPage(object frameworkElementObject)
        {
            try
            {
                var element = frameworkElementObject as FrameworkElement;
                if (element != null)
                {
                    var url = element.Tag as string;
                    if (!String.IsNullOrEmpty(url))
                    {
                        // Only absolute http or https addresses go to the shell; anything else is
                        // treated as a file name inside the project archive.
                        if (IsValidHtttpUrl(url))
                        {
                            Process.Start(url);
                        }
                        else if (_exampleProjectInfo != null && !String.IsNullOrEmpty(_exampleProjectInfo.ExampleProjectExtensionDir))
                        {
                            string filename = url;
                            string tempDir = System.IO.Path.GetTempPath();
                            // The resolved target must stay under the temp folder, so a name
                            // containing ".." is rejected before the archive is opened.
                            string targetPath = Path.GetFullPath(Path.Combine(tempDir, filename));
                            if (!IsInsideFolder(tempDir, targetPath))
                            {
                                return;
                            }
                            using (var zip = ZipFile.Read(_exampleProjectInfo.ExampleProjectExtensionDir))
                            {
                                // The entry's own stored name is checked again because it, not the
                                // requested name, decides where Extract writes.
                                ZipEntry e = zip[filename];
                                if (!IsInsideFolder(tempDir, Path.GetFullPath(Path.Combine(tempDir, e.FileName))))
                                {
                                    return;
                                }
                                // Existing temp files are overwritten so a stale copy from an
                                // earlier extraction is replaced.
                                e.Extract(tempDir, ExtractExistingFileAction.OverwriteSilently);
                                Process.Start(targetPath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing entry or unreadable archive, ends in a warning
                // box instead of propagating from the mouse handler.
                MessageBox.Show(String.Format(Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Properties.Resources.KitInformationHelpNavigationFailed, ex.Message), Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Properties.Resources.KitInformationHelpNavigationFailedMessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private static bool IsInsideFolder(string folder, string fullPath)
        {
            string basePath = Path.GetFullPath(folder);
            // The trailing separator stops a sibling such as "Temp2" from matching a base folder
            // "Temp".
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            // Comparison ignores case because Windows paths are case insensitive.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsValidHtttpUrl(string url)
        {
            try
            {
                Uri targetUri;
                Uri.TryCreate(url, UriKind.Absolute, out targetUri);
                // TryCreate leaves targetUri null for relative or malformed text, which then
                // counts as not a web address.
                return (targetUri != null) && (targetUri.Scheme == Uri.UriSchemeHttp || targetUri.Scheme == Uri.UriSchemeHttps);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void OnMouseLeftButtonDownForHelpDocumentation(object sender, MouseButtonEventArgs e)
        {
            DisplayWebPage(sender);
        }

        private void CopyClick(object sender, RoutedEventArgs e)
        {
            if (_exampleProjectInfo != null)
            {
                // The whole description is copied regardless of any text selection in the box.
                Clipboard.SetText(_exampleProjectInfo.ProjectDescription);
            }
        }
    }
}
