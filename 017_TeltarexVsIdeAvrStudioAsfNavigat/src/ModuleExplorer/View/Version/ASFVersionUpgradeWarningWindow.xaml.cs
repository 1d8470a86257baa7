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
    public class ASFVersionUpgradeWarningWindow : DialogWindow, IComponentConnector
    {
        /// <summary>
        ///     Stackpanel 1 containing all warning messages details.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel stackPanel1;

        /// <summary>
        ///     Stackpanel 2 containing alert icon display.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel stackPanel4;

        /// <summary>
        ///     Textblock containing warning heading text display.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock textBlock1;

        /// <summary>
        ///     Textblock containing warning text display.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.TextBlock textBlock2;

        /// <summary>
        ///     Expander to display details of which file were modified since last project version update.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Expander expander1;

        /// <summary>
        ///     Stackpanel containing all list of the file which modified.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel stackPanel3;

        /// <summary>
        ///     Listbox containing list of the file which modified.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.ListBox ListBoxModifiedFile;

        /// <summary>
        ///     Stackpanel containing revert button display.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.StackPanel stackPanel2;

        /// <summary>
        ///     Label on bottom of windows contains heading instructions.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Label LabelRevertWarning;

        /// <summary>
        ///     ButtonRevert user event to click on Yes.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button ButtonRevert;

        /// <summary>
        ///     ButtonCancelRevert user event to click on No.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal System.Windows.Controls.Button ButtonCancelRevert;

        /// <summary>
        ///     Tells the status of the window if contents were loaded.
        /// </summary>
        private bool _contentLoaded;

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
               Resources.CompareAppPathNotFound,
               Resources.FileCompareApplicationConfigurationCheckTitle,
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
                Logger.LogMessage(MessageCategory.Debug, string.Format(ex.Message), ex.InnerException);
            }
        }

        /// <summary>
        ///     InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }

            this._contentLoaded = true;
            var resourceLocater =
                new System.Uri(
                    "/Asf.Navigator;component/moduleexplorer/view/version/asfversionupgradewarningwindow.xaml",
                    System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        ///     Connect
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
            case 1:
                this.stackPanel1 = (System.Windows.Controls.StackPanel)(target);
                return;
            case 2:
                this.stackPanel4 = (System.Windows.Controls.StackPanel)(target);
                return;
            case 3:
                this.textBlock1 = (System.Windows.Controls.TextBlock)(target);
                return;
            case 4:
                this.textBlock2 = (System.Windows.Controls.TextBlock)(target);
                return;
            case 5:
                this.expander1 = (System.Windows.Controls.Expander)(target);
                return;
            case 6:
                this.stackPanel3 = (System.Windows.Controls.StackPanel)(target);
                return;
            case 7:
                this.ListBoxModifiedFile = (System.Windows.Controls.ListBox)(target);
                this.ListBoxModifiedFile.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(ListBoxModifiedFile_MouseDoubleClick);
                return;
            case 8:
                this.stackPanel2 = (System.Windows.Controls.StackPanel)(target);
                return;
            case 9:
                this.LabelRevertWarning = (System.Windows.Controls.Label)(target);
                return;
            case 10:
                this.ButtonRevert = (System.Windows.Controls.Button)(target);
                this.ButtonRevert.Click += new System.Windows.RoutedEventHandler(ButtonRevert_Click);
                return;
            case 11:
                this.ButtonCancelRevert = (System.Windows.Controls.Button)(target);
                this.ButtonCancelRevert.Click += new System.Windows.RoutedEventHandler(ButtonCancelRevert_Click);
                return;
            }

            this._contentLoaded = true;
        }
    }
}
