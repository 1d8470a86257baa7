/*
 * Code-behind for a user control that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Teltarex.Acme.Wizard.Pages.View
{
  /// <summary>
  /// Interaction logic for NonSecureFilesPathInfoControl.xaml
  /// </summary>
  public partial class NonSecureProjectPathInfoControl : UserControl
  {
    public NonSecureProjectPathInfoControl()
    {
      InitializeComponent();
    }
  }
}
