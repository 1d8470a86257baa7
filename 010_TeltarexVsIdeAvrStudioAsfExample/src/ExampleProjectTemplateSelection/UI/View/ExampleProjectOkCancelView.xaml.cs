using System.Windows.Controls;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.View
{
    /// <summary>
    /// OK and Cancel buttons of the example project dialog; the DataContext is the
    /// ExampleProjectOkCancelViewModel.
    /// </summary>
    public partial class ExampleProjectOkCancelView : UserControl
    {
        public ExampleProjectOkCancelView()
        {
            InitializeComponent();
        }
    }
}
