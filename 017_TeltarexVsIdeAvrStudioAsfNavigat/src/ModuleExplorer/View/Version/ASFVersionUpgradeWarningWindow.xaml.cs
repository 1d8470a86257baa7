namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;

    using Asf.ProjectManagement.FileCompare;
    using Asf.ProjectManagement.Utilities;
    using global::Asf.Service.Interface;

    using Common.AppBuilder;
    using DataProvider.Logging;
    using Microsoft.VisualStudio.PlatformUI;
    using Microsoft.VisualStudio.Project;
    using Utils.Windows;

    /// <summary>
    ///     Interaction logic for ASFVersionUpgradeWarningWindow.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ASFVersionUpgradeWarningWindow : DialogWindow
    {












        /// <summary>
        /// window open for versioning tracking.
        /// </summary>
        /// <param name="selectedFileNodes">selected files to display in window.</param>
        public ASFVersionUpgradeWarningWindow(IList<HierarchyNode> selectedFileNodes)
        {
            this.InitializeComponent();
            this.updateListBox(selectedFileNodes);
        }

        /// <summary>
        ///     Updates additional window title and static text if needed.
        /// </summary>
        /// <param name="windowTitle">Window launching title.</param>
        /// <param name="messageText">User message result of boilerplate.</param>
        /// <param name="buttonText">user clicking window.</param>
        public void UpdateWarningWindowMessageContent(string windowTitle, string messageText, string buttonText)
        {
            this.Title = windowTitle;
            this.textBlock2.Text += messageText;
            this.ButtonRevert.Content = buttonText;
        }

        /// <summary>
        /// Normalized file path
        /// </summary>
        /// <param name="filepath">file path</param>
        /// <returns>Normalized file path</returns>
        public static string NormalizeFilepath(string filepath)
        {
            return Path.GetFullPath(filepath).ToLowerInvariant().TrimEnd(new[] { Path.DirectorySeparatorChar });
        }

        /// <summary>
        /// method to get relative path
        /// </summary>
        /// <param name="rootPath">root path of file</param>
        /// <param name="fullPath">file folder  full path</param>
        /// <returns>returns relative path</returns>
        public static string GetRelativePath(string rootPath, string fullPath)
        {
            rootPath = NormalizeFilepath(rootPath);
            fullPath = NormalizeFilepath(fullPath);
            if (!fullPath.StartsWith(rootPath))
                throw new Exception("Could not find rootPath in fullPath when calculating relative path.");
            return fullPath.Substring(rootPath.Length);
        }

        /// <summary>
        /// method to update list box
        /// </summary>
        /// <param name="selectedNodes">selected nodes to be updated in a list box</param>
        public void updateListBox(IList<HierarchyNode> selectedNodes)
        {
            var project = ProjectUtilities.GetFirstSelectedProject();
            if (selectedNodes.Count() == 0)
            {
                 var listBoxItem = new ListBoxItem();
                 listBoxItem.Content = "There are no changes in any ASF files";
                 this.ListBoxModifiedFile.Items.Add(listBoxItem);
                 return;
            }

            foreach (var selectedNode in selectedNodes)
            {
                var fileNode = selectedNode as FileNode;
                var listBoxItem = new ListBoxItem();
                if (fileNode != null)
                {
                    var fileNodePath = GetRelativePath(Path.GetDirectoryName(project.FullName), fileNode.Url);
                    listBoxItem.Tag = fileNode;
                    listBoxItem.Content = "\\" + project.Name + fileNodePath;
                    listBoxItem.ToolTip = fileNode.Url;
                    this.ListBoxModifiedFile.Items.Add(listBoxItem);
                }
            }
        }

        /// <summary>
        ///     Confirms the dialog and closes it.
        /// </summary>
        private void ButtonRevert_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Cancels the dialog and closes it.
        /// </summary>
        private void ButtonCancelRevert_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Event Handler to happen when listbox button is double clicked.
        /// </summary>
        /// <param name="sender">sumbit control.</param>
        /// <param name="e">mouse button click event.</param>
        private void ListBoxModifiedFile_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                FileComparer.GetFileCompareApplicationPath();
            }
            catch (Exception)
            {
               // show file compare application not configured dialog box
               var compareAppMessageBoxResult = System.Windows.Forms.MessageBox.Show(
               Win32Window.FromDteMainWindowHandle(),
               Navigator.Resources.CompareAppPathNotFound,
               Navigator.Resources.FileCompareApplicationConfigurationCheckTitle,
               System.Windows.Forms.MessageBoxButtons.YesNo,
               System.Windows.Forms.MessageBoxIcon.Warning);

                if (compareAppMessageBoxResult == System.Windows.Forms.DialogResult.Yes)
                {
                    AppBuilderCompatibility.NavigateToOptionsPage();
                }

                return;
            }

            this.CompareFrameworkFile();
        }

        /// <summary>
        /// method to compare framework files
        /// </summary>
        private void CompareFrameworkFile()
        {
            try
            {
                FileComparer.CompareSoftwareFrameworkFile((this.ListBoxModifiedFile.SelectedItem as ListBoxItem).Tag as FileNode);
            }
            catch (Exception ex)
            {
                Logger.LogMessage(MessageCategory.Debug, ex.Message, ex.InnerException);
            }
        }


    }
}
