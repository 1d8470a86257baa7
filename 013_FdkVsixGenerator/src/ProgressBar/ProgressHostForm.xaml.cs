namespace Fdk.VsixGenerator.ProgressBar
{
    using Asf.Service.Interface;
    using Microsoft.VisualStudio.PlatformUI;

    /// <summary>
    ///     <para>
    ///         The top level window which will contain the host control.
    ///     </para>
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ProgressHostForm : DialogWindow
    {
        public ProgressHostForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The child control is added to the stack panel, and the window sizes to its content.
        /// </summary>
        public ProgressHostForm(System.Windows.Controls.UserControl childControl) : this()
        {
            panelProgressControl.Children.Add(childControl);
        }
    }
}
