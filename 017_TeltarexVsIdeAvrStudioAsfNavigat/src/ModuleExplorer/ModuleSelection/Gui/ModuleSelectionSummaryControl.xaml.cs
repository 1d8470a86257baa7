/*
 * Code-behind for the summary tree. Its only logic opens help links from the rows.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    using System.Diagnostics;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    using global::Asf.Service.Interface;

    /// <summary>
    /// Tree of the summary rows of an ISummaryViewModel (its DataContext).
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ModuleSelectionSummaryControl : UserControl
    {
        public ModuleSelectionSummaryControl()
        {
            this.InitializeComponent();
        }

        private void HelpLinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Process.Start hands the link to the system's default handler.
            Process.Start(e.Uri.ToString());
            // Marking the event handled stops the hosting control from navigating to the link
            // itself.
            e.Handled = true;
        }
    }
}
