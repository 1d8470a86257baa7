using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Asf.Service.Interface;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VSHelp;
#pragma warning disable 1591

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.Conversion
{
    /// <summary>
    /// Interaction logic for AsfConversionCompleteWindow.xaml
    /// </summary>
    [ExcludeFromCoverageAttribute]
    public partial class AsfConversionCompleteWindow : Microsoft.VisualStudio.PlatformUI.DialogWindow
    {

        private string _backupPathDir;

        public AsfConversionCompleteWindow(string backupPath)
        {
            InitializeComponent();
            _backupPathDir = backupPath;
        }

        /// <summary>
        /// This button on click will ensure to display the Conversion Log if user has selected to view it
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event Arguments</param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // If we are viewing the log file, then let us do it locally within the Studio.
            if (CheckBoxConversionLog.IsChecked == true)
            {

                string filePath = Path.Combine(_backupPathDir, ConversionLog.ConversionLogElementNames.ConversionLogFileName);
                string command = "\"" + filePath + "\"";
                EnvDTE.DTE sp = (EnvDTE.DTE)Package.GetGlobalService(typeof(EnvDTE.DTE));
                if (sp != null)
                {
                    sp.ExecuteCommand("View.WebBrowser", command);
                }
            }

            this.DialogResult = true;
            this.Close();
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Microsoft.VisualStudio.VSHelp.Help help = (Microsoft.VisualStudio.VSHelp.Help)Package.GetGlobalService(typeof(SVsHelp));
            help.DisplayTopicFromF1Keyword("Teltarex.VsIde.AvrStudio.Project.ASF_Conversion_Wizard");
        }

        #region Auto Generated Function

        #endregion
    }
}
