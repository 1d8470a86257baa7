/*
 * Code-behind for a dialog window that only closes itself when its close button is clicked.
 */
using System.Windows;
using Microsoft.VisualStudio.PlatformUI;

namespace Teltarex.Acme.Wizard.Pages.View
{
    /// <summary>
    /// Interaction logic for CmsisPackInfoControl.xaml
    /// </summary>
    public partial class CmsisPackInfoControl : DialogWindow
    {
        public CmsisPackInfoControl()
        {
            this.InitializeComponent();
        }

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
