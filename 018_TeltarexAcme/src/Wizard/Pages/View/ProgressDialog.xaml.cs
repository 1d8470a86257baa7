/*
 * Wraps a caller-supplied user control in a progress window by adding it to a panel defined in the
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Teltarex.Acme.Wizard.Pages.View
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog
    {
        public ProgressDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML panel exists before the child is
        /// added.
        /// </summary>
        public ProgressDialog(UserControl childControl) : this()
        {
            this.panelProgressControl.Children.Add(childControl);
        }
    }
}
