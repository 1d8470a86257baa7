/*
 * A dialog window whose second constructor puts a given control, such as a progress control, into
 * its panel after the XAML content is built.
 */
using System.Windows.Controls;
using Asf.Service.Interface;
using Microsoft.VisualStudio.PlatformUI;

namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    /// <summary>
    /// Interaction logic for ProgressHostForm.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ProgressHostForm : DialogWindow
    {
        #region Construction

        public ProgressHostForm()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Chaining to this() runs InitializeComponent first, so panelProgressControl exists before
        /// the child is added.
        /// </summary>
        public ProgressHostForm(UserControl childControl)
            : this()
        {
            panelProgressControl.Children.Add(childControl);
        }
        
        #endregion
    }
}
