/*
 * Shows the placeholder text used by the explorer tabs when no project is selected.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Asf.Service.Interface;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View
{
    /// <summary>
    /// Interaction logic for NoProjectSelectedUserControl.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class NoProjectSelectedUserControl : UserControl
    {
        public NoProjectSelectedUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True yields "Please select any project", false yields "No project loaded".
        /// </summary>
        public void UpdateText(bool hasAsfProject)
        {
            NoProject.Text = hasAsfProject ? "Please select any project" : "No project loaded";
        }
    }
}
