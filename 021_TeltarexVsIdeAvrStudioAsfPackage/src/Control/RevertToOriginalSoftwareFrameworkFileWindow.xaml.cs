namespace Teltarex.VsIde.AvrStudio.AsfPackage.Control
{
    using System.IO;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using global::Asf.Service.Interface;
    using EnvDTE;
    using Microsoft.VisualStudio.PlatformUI;
    using Microsoft.VisualStudio.Project;
    using Microsoft.VisualStudio.Shell;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;

    /// <summary>
    /// Interaction logic for RevertToOriginalSoftwareFrameworkFileWindow.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class RevertToOriginalSoftwareFrameworkFileWindow : DialogWindow
    {
        /// <summary>
        /// The initializer is replaced in the constructor by the caller's set.
        /// </summary>
        private readonly HashSet <HierarchyNode> selectedFileNodes = new HashSet<HierarchyNode>();

        public RevertToOriginalSoftwareFrameworkFileWindow(HashSet<HierarchyNode> selectedFileNodes)
        {
            this.InitializeComponent();
            this.selectedFileNodes = selectedFileNodes;
            this.UpdateListBox();
        }

        /// <summary>
        /// Normalizes the path.
        /// </summary>
        /// <param name="filepath">The filepath.</param>
        public static string NormalizeFilepath(string filepath)
        {
            // Full path, lower case, no trailing separator, so prefix tests ignore case and
            // trailing slashes. E.g. "C:\Proj\" becomes "c:\proj".
            return Path.GetFullPath(filepath).ToLowerInvariant().TrimEnd(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// to Get relative path of the given file.
        /// </summary>
        /// <param name="rootPath">
        /// The root path.
        /// </param>
        /// <param name="fullPath">
        /// full path of the file.
        /// </param>
        /// <returns>
        /// relative path object.
        /// </returns>
        public static string GetRelativePath(string rootPath, string fullPath)
        {
            rootPath = NormalizeFilepath(rootPath);
            fullPath = NormalizeFilepath(fullPath);
            // A plain string prefix test; a sibling such as "c:\proj2\a.c" also matches root
            // "c:\proj".
            if (!fullPath.StartsWith(rootPath))
            {
                throw new System.Exception("Could not find rootPath in fullPath when calculating relative path.");
            }

            // Keeps the leading separator, e.g. root "c:\proj" and "c:\proj\src\a.c" give
            // "\src\a.c", so the caller prepends "\" plus the project name.
            return fullPath.Substring(rootPath.Length);
        }

        /// <summary>
        /// Fills the list box with the selected files.
        /// </summary>
        public void UpdateListBox()
        {
            // All listed files are shown relative to the first selected project.
            var project = ProjectUtilities.GetFirstSelectedProject();
            // Set before items exist; the Checked handler then walks an empty list.
            this.CheckBoxSelectedAll.IsChecked = true;
            foreach (var hierarchyNode in this.selectedFileNodes)
            {
                var node = hierarchyNode as FileNode;
                var fileItem = new CheckBox()
                {
                    IsChecked = true,
                    Tag = node,
                    Content = "\\" + project.Name + GetRelativePath(Path.GetDirectoryName(project.FullName), node.Url)
                };
                fileItem.SetResourceReference(Control.ForegroundProperty, VsBrushes.ToolWindowTextKey);
                fileItem.SetResourceReference(Control.BackgroundProperty, VsBrushes.ToolWindowBackgroundKey);
                // Each item click recomputes the three-state Select all box.
                fileItem.Click += this.fileItemCheckBox_Click;
                this.ListBoxModifiedFile.Items.Add(fileItem);
            }
        }

        /// <summary>
        /// Called when FileItem check box is clicked
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void fileItemCheckBox_Click(object sender, RoutedEventArgs e)
        {
            int selectedCount = 0;
            foreach (var item in this.ListBoxModifiedFile.Items)
            {
                var checkBox = item as CheckBox;
                // Non-CheckBox items are counted as selected.
                if (checkBox != null && !(checkBox.IsChecked ?? false))
                {
                    continue;
                }

                selectedCount++;
            }

            if (selectedCount == this.ListBoxModifiedFile.Items.Count)
            {
                this.CheckBoxSelectedAll.IsChecked = true;
            }
            else if (selectedCount == 0)
            {
                this.CheckBoxSelectedAll.IsChecked = false;
            }
            else
            {
                // Null shows the indeterminate state; the Select all handlers ignore null, so
                // items keep their own states.
                this.CheckBoxSelectedAll.IsChecked = null;
            }
        }

        /// <summary>
        /// Called when Revert button is clicked.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonRevert_Click(object sender, RoutedEventArgs e)
        {
            IList<HierarchyNode> selectedNodesforRevert = new List<HierarchyNode>();

            for (int i = 0; i < this.ListBoxModifiedFile.Items.Count; i++)
            {
                var item = this.ListBoxModifiedFile.Items[i] as CheckBox;

                if (item != null && (item.IsChecked ?? false))
                {
                    selectedNodesforRevert.Add((HierarchyNode)item.Tag);
                }
            }

            if (selectedNodesforRevert.Count == 0)
            {
                // The dialog stays open so the user can adjust the selection.
                this.LabelRevertWarning.Content = "Please select atleast one file to revert";
                return;
            }

            // Reverts run in list order, one call per file; non-FileNode entries are skipped.
            this.RevertToOriginalSoftwareFrameworkFile(selectedNodesforRevert);
            this.Close();
        }

        /// <summary>
        /// Reverts the files in the list to the original software framework files.
        /// </summary>
        /// <param name="selectedNodesforRevert">List of selected files for revert.</param>
        public void RevertToOriginalSoftwareFrameworkFile(IList<HierarchyNode> selectedNodesforRevert)
        {
            foreach (var node in selectedNodesforRevert)
            {
                var fileNode = node as FileNode;

                if (fileNode != null)
                {
                    ASFCommandManager.RevertToOriginalSoftwareFrameworkFile(fileNode);
                }
            }
        }

        /// <summary>
        /// Called when Cancel button is clicked.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Called when Select all check box is checked.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CheckBoxSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            if (this.CheckBoxSelectedAll.IsChecked != null)
            {
                this.updateCheckbox((bool)this.CheckBoxSelectedAll.IsChecked);
            }
        }

        /// <summary>
        /// Called when Select all check box is unchecked.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CheckBoxSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.CheckBoxSelectedAll.IsChecked != null)
            {
                this.updateCheckbox((bool)this.CheckBoxSelectedAll.IsChecked);
            }
        }

        /// <summary>
        /// Function to udpdate the Checkboxes
        /// </summary>
        /// <param name="ischecked">if checkbox is checked.</param>
        public void updateCheckbox(bool ischecked)
        {
            // Clears any earlier "select at least one" warning.
            this.LabelRevertWarning.Content = string.Empty;
            foreach (var file in this.ListBoxModifiedFile.Items)
            {
                ((CheckBox)file).IsChecked = ischecked;
            }
        }
    }
}
