/*
 * Shows details of the example project held in the DataContext and opens its help links. When the
 * DataContext changes, the project info is cached and the kit, online help and offline help panels
 * are shown or hidden depending on whether their strings are set. Both link click handlers pass
 * the clicked element to DisplayWebPage. That method reads the target from the element's Tag: an
 * http or https URL is opened directly, and any other text is treated as a help file inside the
 * project's extension directory, which is extracted and then opened. The copy button puts the
 * cached project description on the clipboard.
 */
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
        /// <summary>
        /// Holds the last DataContext cast to ExampleProjectInfo, or null for any other
        /// DataContext. When it is null, DisplayWebPage skips help file extraction and CopyClick
        /// does nothing.
        /// </summary>
        private ExampleProjectInfo _exampleProjectInfo;

        public ExampleProjectInfoPage()
        {
            InitializeComponent();
            this.DataContextChanged += ExampleProjectInfoPageDataContextChanged;
        }

        void ExampleProjectInfoPageDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _exampleProjectInfo = this.DataContext as ExampleProjectInfo;

            // If the DataContext is some other type, the panels keep their previous visibility.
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
            
            // Hidden, unlike Collapsed, keeps each panel's layout space.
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
                    // An empty Tag or one that is not a string opens nothing.
                    var url = element.Tag as string;
                    if (!String.IsNullOrEmpty(url))
                    {
                        if (IsValidHtttpUrl(url))
                        {
                            Process.Start(url);
                        }
                        else if (_exampleProjectInfo != null && !String.IsNullOrEmpty(_exampleProjectInfo.ExampleProjectExtensionDir))
                        {
                            string targetPath = ExampleProjectHelpHandler.ExtractHelpFile(_exampleProjectInfo.ExampleProjectExtensionDir, url);
                            // A null path from the extraction means nothing is opened.
                            if (targetPath != null)
                            {
                                Process.Start(targetPath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from extraction or from starting the process are shown as a warning
                // with the exception message and are not passed on out of the mouse handler.
                MessageBox.Show(String.Format(Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Properties.Resources.KitInformationHelpNavigationFailed, ex.Message), Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Properties.Resources.KitInformationHelpNavigationFailedMessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private static bool IsValidHtttpUrl(string url)
        {
            try
            {
                Uri targetUri;
                Uri.TryCreate(url, UriKind.Absolute, out targetUri);
                // TryCreate leaves targetUri null for relative or malformed text, so the result is
                // false. Absolute URIs with other schemes, such as file, also return false.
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
                Clipboard.SetText(_exampleProjectInfo.ProjectDescription);
            }
        }
    }
}
