/*
 * A progress bar and status text whose setters may be called from any thread. Each setter checks
 * dispatcher access and either writes directly or blocks on Dispatcher.Invoke at Render priority
 * until the UI thread applies the value.
 */
using System.Windows.Controls;
using System.Windows.Threading;

namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    /// <summary>
    /// Interaction logic for ProgressControl.xaml
    /// </summary>
    public partial class ProgressControl
    {
        public ProgressControl()
        {
            InitializeComponent();
        }

        #region Public Methods

        public void SetProgress(double progress)
        {
            if (Dispatcher.CheckAccess())
            {
                ProgressStatus.Value = progress;
            }
            else
            {
                // The value is captured by the lambda, so the UI thread applies exactly the number
                // passed in.
                ProgressStatus.Dispatcher.Invoke(DispatcherPriority.Render
                                                 , new System.Action(() => { ProgressStatus.Value = progress; }));
            }
        }

        public void SetStatusMessage(string statusMessage)
        {
            if (Dispatcher.CheckAccess())
            {
                StatusMessage.Text = statusMessage;
            }
            else
            {
                StatusMessage.Dispatcher.Invoke(DispatcherPriority.Render
                                                , new System.Action(() => { StatusMessage.Text = statusMessage; }));
            }
        }

        /// <summary>
        /// Indeterminate mode animates without a value, as in the wizard load, where the total work
        /// is unknown.
        /// </summary>
        public void SetProgressStatusIndeterminate(bool value)
        {
            if (Dispatcher.CheckAccess())
            {
                ProgressStatus.IsIndeterminate = value;
            }
            else
            {
                StatusMessage.Dispatcher.Invoke(DispatcherPriority.Render
                                                , new System.Action(() => { ProgressStatus.IsIndeterminate = value; }));
            }
        }
        #endregion
    }
}
