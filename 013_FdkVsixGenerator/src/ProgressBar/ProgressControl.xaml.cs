/*
 * Hosts a progress bar and a status text that any thread may update. Each setter assigns the value
 * directly when called on the control's own dispatcher thread. Otherwise it passes the same
 * assignment to Dispatcher.Invoke at Render priority, which blocks the caller until the UI thread
 * has applied it.
 */
namespace Fdk.VsixGenerator.ProgressBar
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Asf.Service.Interface;
    [ExcludeFromCoverage]
    /// <summary>
    /// Interaction logic for ProgressControl.xaml
    /// </summary>
    public partial class ProgressControl : UserControl
    {
        public ProgressControl()
        {
            InitializeComponent();
        }

        public void SetProgress(double progress)
        {
            // CheckAccess is true only on the thread that owns this control. Touching the
            // ProgressBar from a background packaging task without marshalling would throw, so
            // that path goes through Invoke instead.
            if (Dispatcher.CheckAccess())
            {
                ProgressStatus.Value = progress;
            }
            else
            {
                ProgressStatus.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    ProgressStatus.Value = progress;
                }));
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
                StatusMessage.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    StatusMessage.Text = statusMessage;
                }));
            }
        }

        public void SetProgressStatusIndeterminate(bool value)
        {
            if (Dispatcher.CheckAccess())
            {
                ProgressStatus.IsIndeterminate = value;
            }
            else
            {
                StatusMessage.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    ProgressStatus.IsIndeterminate = value;
                }));
            }
        }
    }
}
