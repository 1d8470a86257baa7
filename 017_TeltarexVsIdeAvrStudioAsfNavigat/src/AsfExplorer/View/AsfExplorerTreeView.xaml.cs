/*
 * Code-behind for the tree view's XAML; the constructor only loads the markup through
 * InitializeComponent.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorer.View
{
    using System.Windows.Controls;

    using global::Asf.Service.Interface;

    /// <summary>
    /// Interaction logic for AsfExplorerTreeView.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class AsfExplorerTreeView : UserControl
    {
        public AsfExplorerTreeView()
        {
            this.InitializeComponent();
        }
    }
}
