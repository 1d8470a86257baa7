/*
 * Code-behind for a progress control whose setters can be called from any thread. A call from a
 * background thread is marshalled synchronously onto the control's dispatcher at Render priority.
 */
using System.Windows.Controls;
using System.Windows.Threading;

namespace Teltarex.Acme.Wizard.Pages.View
{
    /// <summary>
    /// Interaction logic for ProgressControl.xaml
    /// </summary>
    public partial class ProgressControl : UserControl
    {
        public ProgressControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Updates on the UI thread happen directly. From another thread, Invoke blocks the caller
        /// until the dispatcher has applied the value.
        /// </summary>
        public void SetProgress(double progress)
        {
            if (Dispatcher.CheckAccess())
            {
                ProgressStatus.Value = progress;
            }
            else
            {
                ProgressStatus.Dispatcher.Invoke(DispatcherPriority.Render, new System.Action(() => ProgressStatus.Value = progress));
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
                StatusMessage.Dispatcher.Invoke(DispatcherPriority.Render, new System.Action(() => StatusMessage.Text = statusMessage));
            }
        }

        /// <summary>
        /// The cross-thread path uses the status text's dispatcher to set the progress bar's flag.
        /// </summary>
        public void SetProgressStatusIndeterminate(bool value)
        {
            if (Dispatcher.CheckAccess())
            {
                ProgressStatus.IsIndeterminate = value;
            }
            else
            {
                StatusMessage.Dispatcher.Invoke(DispatcherPriority.Render, new System.Action(() => ProgressStatus.IsIndeterminate = value));
            }
        }
    }
}
