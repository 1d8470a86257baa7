/*
 * Code-behind for a WPF user control that fills in where a new project goes and what its solution
 * is called. The browse button asks the dialog service for a folder and writes the choice into the
 * location box. Changing the solution combo toggles the solution-name box and calls
 * UpdateProjectLocation. That method either copies the open solution's folder and name or falls
 * back to GetDefaultBaseFolderForProjectCreation and the project name.
 */
using Asf.Service.Interface;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement;
using Teltarex.VsIde.AvrStudio.Utils;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Teltarex.VsIde.AvrStudio.AvrProjectManager;
using Microsoft.VisualStudio.PlatformUI;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.View
{
    [ExcludeFromCoverage]
    public partial class AvrProjectInfo : UserControl
    {
        public const string defaultProjectName = "ASFProject";
        public const string defaultDeviceName = "No Device";
        public System.Windows.Window Owner { get; set; }

        public AvrProjectInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null path, whether the dialog throws (reported as status 14000) or returns none,
        /// leaves the location box as it was.
        /// </summary>
        private void browseLocation_Click(object sender, RoutedEventArgs e)
        {
            var dialogService = ATServiceProvider.DialogService;
            if (dialogService != null)
            {
                string path = null;
                try
                {
                    path = dialogService.ShowEnhancedFolderBrowserDialog("Browse for folder", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Branding.DisplayName));
                }
                catch (Exception exp)
                {
                    ATServiceProvider.StatusService.ReportStatusInteractive(new Status(14000, StatusSeverity.Error, exp.Message, exp));
                }

                if (path != null)
                    txtBoxLocation.Text = path;
            }
        }

        private void SolutionComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first combo entry makes the solution name editable.
            SolutionNameTextBox.IsEnabled = (solutionCombo.SelectedIndex == 0);
            UpdateProjectLocation();
        }

        private void UpdateProjectLocation()
        {
            try
            {
                // Case-insensitive match on the selected value's text; a null selection takes the
                // else branch and resets both boxes to defaults.
                if (this.solutionCombo.SelectedValue != null && string.Equals("Add to Solution", this.solutionCombo.SelectedValue.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
                    if (dte != null && dte.Solution != null)
                    {
                        // For example, a solution at C:\Work\Demo\Demo.sln yields location
                        // C:\Work\Demo and solution name Demo.
                        txtBoxLocation.Text = Path.GetDirectoryName(dte.Solution.FullName);
                        SolutionNameTextBox.Text = Path.GetFileNameWithoutExtension(dte.Solution.FullName);
                    }
                }
                else
                {
                    txtBoxLocation.Text = GetDefaultBaseFolderForProjectCreation();
                    // When not adding to a solution, the solution name follows the current project
                    // name.
                    SolutionNameTextBox.Text = ProjectNameTextBox.Text;
                }
            }
            catch (Exception)
            {
                // 'Best effort' approach.
            }
        }

        private static string GetDefaultBaseFolderForProjectCreation()
        {
            // The remembered location wins only if it is non-empty and the directory still exists;
            // otherwise the IDE's ProjectsLocation option is used.
            string lastLocationUsed = ExampleProjectSettingsContext.ProjectLocation;

            string defaultDestinationFolder = string.Empty;

            DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (dte != null)
            {
                defaultDestinationFolder = dte.Properties["Environment", "ProjectsAndSolution"].Item("ProjectsLocation").Value.ToString();
            }
            else
            {
                // Without DTE, falls back to the Personal folder combined with the WinForms
                // product name.
                defaultDestinationFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), System.Windows.Forms.Application.ProductName);
            }


            if (string.IsNullOrEmpty(lastLocationUsed) || !Directory.Exists(lastLocationUsed))
                return defaultDestinationFolder;
            else
                return lastLocationUsed;
        }

    }
}
