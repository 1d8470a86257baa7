/*
 * Code-behind for a WPF user control whose constructor only builds the visual tree declared in its
 * XAML; it adds no logic of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Asf.Service.Interface;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View
{
    /// <summary>
    /// Interaction logic for ModuleExplorerStatusChangeControl.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ModuleExplorerStatusChangeControl : UserControl
    {
        public ModuleExplorerStatusChangeControl()
        {
            this.InitializeComponent();            
        }
    }
}
