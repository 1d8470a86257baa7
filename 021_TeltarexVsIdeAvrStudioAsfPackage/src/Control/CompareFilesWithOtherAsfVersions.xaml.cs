namespace Teltarex.VsIde.AvrStudio.AsfPackage.Control
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FileCompare;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using global::Asf.Service.Interface;
    using EnvDTE;
    using Microsoft.VisualStudio.Project;
    using Project = EnvDTE.Project;

    /// <summary>
    ///     The Window to compare with different ASF Versions
    /// </summary>
    [ExcludeFromCoverage]
    public partial class CompareFilesWithOtherAsfVersions
    {
        /// <summary>
        ///     The ASF file nodes
        /// </summary>
        private readonly IList<HierarchyNode> _hierarchyNodesList;

        /// <summary>
        ///     Available list of ASF Versions
        /// </summary>
        private List<string> _availableListOfAsfVersion = new List<string>();

        /// <summary>
        /// Dirty subset of _allFileNode, filled once on first ShowDetailsOnUi; shown when "Show
        /// modified files only" is checked.
        /// </summary>
        private readonly List<FileNode> _modifiedFileNode = new List<FileNode>();

        /// <summary>
        /// Every framework file from the selection except asf.h, filled once; lists are never
        /// cleared, so a second fill would duplicate entries.
        /// </summary>
        private readonly List<FileNode> _allFileNode = new List<FileNode>();

        /// <summary>
        /// Path of _selectedAsfFile with alternate directory separators, looked up in each
        /// installed version.
        /// </summary>
        private string _relativePath;

        /// <summary>
        ///     Selected ASF File
        /// </summary>
        private FileNode _selectedAsfFile;

        /// <summary>
        ///     Selected ASF File version 1
        /// </summary>
        private string _selectedAsfversion1;

        /// <summary>
        ///     Selected ASF File version 2
        /// </summary>
        private string _selectedAsfversion2;

        /// <summary>
        ///     Installed ASF Version List
        /// </summary>
        private List<string> _installedAsfVersion;

        /// <summary>
        ///     Window Loaded successfully
        /// </summary>
        private bool _alreadyDone;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CompareFilesWithOtherAsfVersions" /> class.
        /// </summary>
        /// <param name="hierarchyNode">
        ///     The hierarchy Node.
        /// </param>
        public CompareFilesWithOtherAsfVersions(IEnumerable<HierarchyNode> hierarchyNode)
        {
            // The XAML controls must exist before PopulateUi touches the list box and check box.
            this.InitializeComponent();
            // Only files the project utilities report as framework files reach the dialog.
            this._hierarchyNodesList = FilterAndGetListAsfFiles(hierarchyNode);
            this.PopulateUi();
        }

        /// <summary>
        ///     Function to get the list of ASF Versions
        /// </summary>
        private void PopulateUi()
        {
            this._alreadyDone = false;
            this._installedAsfVersion = GetAvailableAsfVersions();
            // At this point _selectedAsfFile is still null, so the list depends on what
            // GetRelativePathOfSelectedItem returns for null; it is rebuilt when the version radio
            // button is checked.
            this._availableListOfAsfVersion = this.GetListOfVersionContainingFile(this._installedAsfVersion);
            // Runs with _alreadyDone false, so the file lists are built exactly once here.
            this.ShowDetailsOnUi();
        }

        /// <summary>
        ///     Gets the available Asf versions list.
        /// </summary>
        /// <returns>An IEnumerable list of available asf version</returns>
        private static List<string> GetAvailableAsfVersions()
        {
            var installedAsfVersions = new List<string>();
            var distributions = AsfDistributionManager.Instance.GetDistributions(GlobalNames.AsfContentId);
            foreach (var dist in distributions)
            {
                // One entry per distribution with the framework content id, in the order the
                // manager returns them.
                installedAsfVersions.Add(dist.Version.VersionText);
            }

            return installedAsfVersions;
        }

        /// <summary>
        ///     Gets the list of Versions Containing the selected ASF file.
        /// </summary>
        /// <param name="versions">
        ///     The versions.
        /// </param>
        /// <returns>
        ///     IEnumerable list of versions containing the Asf file
        /// </returns>
        private List<string> GetListOfVersionContainingFile(IEnumerable<string> versions)
        {
            var availableListOfAsfVersion1 = new List<string>();
            // Overwritten on every call, so _relativePath always matches the file most recently
            // passed in.
            this._relativePath = ProjectUtilities.GetRelativePathOfSelectedItem(this._selectedAsfFile);
            this._relativePath = this._relativePath.ReplaceWithAltDirectorySeparator();

            // An empty path yields an empty list rather than querying every version.
            if (!string.IsNullOrEmpty(this._relativePath))
            {
                foreach (var version in versions)
                {
                    Project project = null;

                    if (this._selectedAsfFile != null)
                    {
                        // The automation project is handed to the presence check; it stays null
                        // when no file is selected.
                        project = this._selectedAsfFile.ProjectMgr.GetAutomationObject() as Project;
                    }

                    if (FileComparer.CheckIsFilePresentInVersion(this._relativePath, version, project))
                    {
                        availableListOfAsfVersion1.Add(version);
                    }
                }
            }

            return availableListOfAsfVersion1;
        }

        /// <summary>
        ///     function to update the ui
        /// </summary>
        private void ShowDetailsOnUi()
        {
            // After the first build, later calls only switch which stored list is displayed.
            if (this._alreadyDone)
            {
                // IsChecked is never null here in practice, as the check box is two-state; a null
                // skips the refresh.
                if (CheckBoxShowModifiedFilesOnly.IsChecked != null)
                {
                    if (CheckBoxShowModifiedFilesOnly.IsChecked.Value)
                    {
                        this.AddFileNodesToListBoxFileNode(this._modifiedFileNode);
                    }
                    else
                    {
                        this.AddFileNodesToListBoxFileNode(this._allFileNode);
                    }
                }
            }
            else
            {
                foreach (var hierarchyNode in this._hierarchyNodesList)
                {
                    //// asf.h file should not be allowed to compare.
                    if (hierarchyNode.Caption == "asf.h")
                    {
                        // The framework header asf.h is never offered for comparison.
                        continue;
                    }

                    var node = hierarchyNode as FileNode;

                    // Each node is tested for dirtiness before being added, so a dirty file lands
                    // in both lists.
                    if (AsfFileTracker.Instance.IsFileDirty(node))
                    {
                        this._modifiedFileNode.Add(node);
                    }

                    this._allFileNode.Add(node);
                }

                //// By default, show all files
                this.AddFileNodesToListBoxFileNode(this._allFileNode);
                // Set only after the lists are filled, so check box events raised below just
                // switch lists.
                this._alreadyDone = true;

                // With no modified files, or all files modified, filtering changes nothing, so the
                // check box is disabled; when all are modified it is shown checked. E.g. 3 of 3
                // dirty: disabled and checked; 0 of 3: disabled and unchecked.
                if (this._modifiedFileNode.Count == 0 || this._modifiedFileNode.Count == this._allFileNode.Count)
                {
                    CheckBoxShowModifiedFilesOnly.IsEnabled = false;
                    if (this._modifiedFileNode.Count == this._allFileNode.Count)
                    {
                        // Checking it raises the Checked event, which re-lists _modifiedFileNode
                        // (same items) through ShowDetailsOnUi.
                        CheckBoxShowModifiedFilesOnly.IsChecked = true;
                    }
                }
                else
                {
                    CheckBoxShowModifiedFilesOnly.IsEnabled = true;
                }
            }
        }

        /// <summary>
        ///     Function to add file nodes to List Box
        /// </summary>
        /// <param name="nodesList">
        ///     Collection of Coupled Asf files.
        /// </param>
        private void AddFileNodesToListBoxFileNode(IEnumerable<FileNode> nodesList)
        {
            // Clearing fires SelectionChanged with no selected item, which the handler ignores.
            this.listBoxFileNode.Items.Clear();
            var i = 0;

            foreach (var item in nodesList)
            {
                var listFileNode = new ListBoxItem
                {
                    Content = ProjectUtilities.GetRelativePathOfSelectedItem(item).ToString(),
                    Tag = item
                };

                var isModified = AsfFileTracker.Instance.IsFileDirty(item);

                // The first entry is preselected and drives the default compare mode: modified
                // files default to compare with original, others to compare versions.
                if (i == 0)
                {
                    listFileNode.IsSelected = true;
                    this._selectedAsfFile = item;
                    this.EnableCompareOption(isModified);
                }

                i++;
                this.listBoxFileNode.Items.Add(listFileNode);
                // Index 0 stays selected, matching _selectedAsfFile as set for the first item above.
                this.listBoxFileNode.SelectedIndex = 0;
            }
        }

        /// <summary>
        ///     filter and get the list of files only contained in asf project.
        /// </summary>
        /// <param name="hierarchyNodes">
        ///     All nodes in project
        /// </param>
        /// <returns>
        ///     Collection of Coupled Asf files.
        /// </returns>
        private static List<HierarchyNode> FilterAndGetListAsfFiles(IEnumerable<HierarchyNode> hierarchyNodes)
        {
            var nodesList = new List<HierarchyNode>();
            // Passed by ref and read back after each call; the value left from the previous node
            // carries over if a call does not set it.
            var tempStatus = ASFQueryStatusResult.NOTSUPPORTED;

            foreach (var fileNode in hierarchyNodes)
            {
                //// Gets the ASF caption
                ProjectUtilities.IsSoftwareFrameworkFile(fileNode as FileNode, ref tempStatus);

                // Only nodes with a component config found are kept.
                if (tempStatus == ASFQueryStatusResult.SUPPORTED)
                {
                    nodesList.Add(fileNode);
                }
            }

            return nodesList;
        }

        /// <summary>
        ///     Enable compare option based on isModified.
        /// </summary>
        /// <param name="isModified">
        ///     File modified status
        /// </param>
        private void EnableCompareOption(bool isModified)
        {
            // The two radio buttons are set explicitly because they have no shared GroupName.
            if (isModified)
            {
                this.RadioButtonComparewithOriginal.IsChecked = true;
                this.RadioButtonCompareOtherVersion.IsChecked = false;
            }
            else
            {
                this.RadioButtonComparewithOriginal.IsChecked = false;
                this.RadioButtonCompareOtherVersion.IsChecked = true;
            }
        }

        /// <summary>
        ///     Selected index changed event
        /// </summary>
        /// <param name="sender">
        ///     the object as listBox
        /// </param>
        /// <param name="e">
        ///     args
        /// </param>
        private void listBoxFileNode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var listBoxItem = this.listBoxFileNode.SelectedItem as ListBoxItem;

            if (listBoxItem != null)
            {
                this._selectedAsfFile = (FileNode)listBoxItem.Tag;
                // Also refreshes _relativePath for the newly selected file.
                var listOfAsfversion = this.GetListOfVersionContainingFile(this._availableListOfAsfVersion);

                // A file present in only one version cannot be compared across versions; the panel
                // is never re-enabled for a later file.
                if (listOfAsfversion.Count == 1)
                {
                    this.StackPanelCompareOtherVersion.IsEnabled = false;
                }

                var isModified = AsfFileTracker.Instance.IsFileDirty(this._selectedAsfFile);
                this.EnableCompareOption(isModified);
            }
        }

        /// <summary>
        ///     Compare event
        /// </summary>
        /// <param name="sender">
        ///     sender object
        /// </param>
        /// <param name="e">
        ///     args
        /// </param>
        private void ButtonCompare_Click(object sender, RoutedEventArgs e)
        {
            // Both modes are checked independently; the Checked handlers keep at most one
            // selected.
            if (this.RadioButtonComparewithOriginal.IsChecked == true)
            {
                var selectedItem = this.listBoxFileNode.SelectedItem as ListBoxItem;

                if (selectedItem != null)
                {
                    ASFCommandManager.CompareSoftwareFrameworkFile((FileNode)selectedItem.Tag);
                }
            }

            if (this.RadioButtonCompareOtherVersion.IsChecked == true)
            {
                // The two versions may be equal or null if the combo boxes have no selection.
                string[] values = { this._selectedAsfversion1, this._selectedAsfversion2 };
                ASFCommandManager.CompareFileBetweenTwoDiftVersions(this._selectedAsfFile, values);
            }
        }

        /// <summary>
        ///     To Change the Combobox status based on the other Option selected
        /// </summary>
        /// <param name="status">True/False to disable/enable</param>
        private void ChangeAsfVersionComboBoxStatus(bool status)
        {
            this.ComboBoxAsfVersion1.IsEnabled = status;
            this.ComboBoxAsfVersion2.IsEnabled = status;
        }

        /// <summary>
        ///     Selection Changed event of ASF version combo box 1
        /// </summary>
        /// <param name="sender">
        ///     sender object
        /// </param>
        /// <param name="e">
        ///     args
        /// </param>
        private void ComboBoxAsfVersion1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this._selectedAsfversion1 = (string)this.ComboBoxAsfVersion1.SelectedValue;
        }

        /// <summary>
        ///     Selection Changed event for ASF Version combo box 2
        /// </summary>
        /// <param name="sender">
        ///     sender object
        /// </param>
        /// <param name="e">
        ///     args
        /// </param>
        private void ComboBoxAsfVersion2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this._selectedAsfversion2 = (string)this.ComboBoxAsfVersion2.SelectedValue;
        }

        /// <summary>
        ///     Checkout event for Radio button Compare with original
        /// </summary>
        /// <param name="sender">
        ///     sender object
        /// </param>
        /// <param name="e">
        ///     args
        /// </param>
        private void RadioButtonComparewithOriginal_Checked(object sender, RoutedEventArgs e)
        {
            // Unchecking the other button is needed as they are not grouped.
            this.RadioButtonCompareOtherVersion.IsChecked = false;
            this.ChangeAsfVersionComboBoxStatus(false);
        }

        /// <summary>
        ///     Checked event for radio button compare other version, Enables and selects available version.
        /// </summary>
        /// <param name="sender">
        ///     sender object
        /// </param>
        /// <param name="e">
        ///     args
        /// </param>
        private void RadioButtonCompareOtherVersion_Checked(object sender, RoutedEventArgs e)
        {
            // Cleared first so rebuilding on every check does not duplicate versions.
            this.ComboBoxAsfVersion1.Items.Clear();
            this.ComboBoxAsfVersion2.Items.Clear();

            this.RadioButtonComparewithOriginal.IsChecked = false;
            this.ChangeAsfVersionComboBoxStatus(true);

            var availableAsfVersions = GetAvailableAsfVersions();
            this._availableListOfAsfVersion = new List<string>();
            // Rebuilt for the current _selectedAsfFile, replacing the list built at startup.
            this._availableListOfAsfVersion = this.GetListOfVersionContainingFile(availableAsfVersions);

            foreach (var version in this._availableListOfAsfVersion)
            {
                this.ComboBoxAsfVersion1.Items.Add(version);
                this.ComboBoxAsfVersion2.Items.Add(version);
            }

            // Defaults to first and last version; with one version both show the same entry, and
            // with none the indexes are 0 and -1, leaving both empty.
            this.ComboBoxAsfVersion1.SelectedIndex = 0;
            this.ComboBoxAsfVersion2.SelectedIndex = this._availableListOfAsfVersion.Count - 1;
        }

        /// <summary>
        ///     cancel the window
        /// </summary>
        /// <param name="sender">
        ///     sender object
        /// </param>
        /// <param name="e">
        ///     args
        /// </param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Called when Show modified files check changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CheckBoxShowModifiedFilesOnly_Event(object sender, RoutedEventArgs e)
        {
            // Fires for Checked and Unchecked, including the programmatic check set during the
            // first build.
            this.ShowDetailsOnUi();
        }
    }
}
