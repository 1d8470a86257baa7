/*
 * Shows a modal, indeterminate progress dialog with a fixed message, owned by the IDE main window,
 * and later closes it. Show and hide calls must pair on the same instance, because
 * _progressHostForm holds the dialog that the hide call closes.
 */
using Teltarex.VsIde.AvrStudio.Utils.Windows;
using System.Windows;

namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    public class AsfWizardProgress
    {
        private readonly string _progressText;
        private ProgressHostForm _progressHostForm;

        public AsfWizardProgress(string progressText)
        {
            _progressText = progressText;
        }

        public void ShowOrHideProgressDialog(bool show)
        {
            if (Application.Current.Dispatcher != null)
            {
                //ShowOrHideProgressDialog
                if(show)
                {
                    // Each show builds a new control and dialog, replacing any earlier reference.
                    var progressControl = new ProgressControl();
                    _progressHostForm = new ProgressHostForm(progressControl);
                    _progressHostForm.SetDteMainWindowAsOwner();
                    progressControl.SetStatusMessage(_progressText);
                    progressControl.SetProgressStatusIndeterminate(true);
                    // Dispatcher.Invoke waits for ShowModal, which returns only when the dialog
                    // closes, so the caller blocks until another thread requests the hide.
                    Application.Current.Dispatcher.Invoke(() => _progressHostForm.ShowModal());
                }
                else
                {
                    // A hide with no earlier show finds _progressHostForm null and throws.
                    Application.Current.Dispatcher.Invoke(() => _progressHostForm.Close() );
                }
            }
            
        }
    }
}
