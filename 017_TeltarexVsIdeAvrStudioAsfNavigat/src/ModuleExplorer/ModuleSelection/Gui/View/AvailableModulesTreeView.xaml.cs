namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.View
{
    using System.Windows.Controls;

    using global::Asf.Service.Interface;

    /// <summary>
    /// Tree of the modules that can be added; its DataContext is the AvailableModulesTreeViewModel.
    /// </summary>
    [ExcludeFromCoverage]
    public partial class AvailableModulesTreeView : UserControl
    {
        public AvailableModulesTreeView()
        {
            this.InitializeComponent();
        }
    }
}
