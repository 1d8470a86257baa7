/*
 * Keeps the import's progress value and status message and, when a dialog is wanted and a WPF
 * application runs, mirrors them into a modal progress dialog. Values set before the dialog shows
 * are stored and seeded into the new control, and later ones are forwarded to it. Closing marks
 * the manager closed, so a later show returns at once.
 */
using System;
using System.Windows;
using Teltarex.Acme.Wizard.Pages.View;

namespace Teltarex.Acme.Utils.ProgressControl
{
    /// <summary>
    /// The modal progress dialog of an import. Without a dialog (integration runs) only the values are kept.
    /// </summary>
    public class ProgressControlManager
    {
        private readonly bool _isIndeterminate;
        private readonly bool _showDialog;
        private ProgressDialog _dialog;
        private Wizard.Pages.View.ProgressControl _control;
        private volatile bool _closed;

        public ProgressControlManager(bool isIndeterminate, bool showDialog)
        {
            _isIndeterminate = isIndeterminate;
            _showDialog = showDialog;
        }

        public double CurrentProgressValue { get; private set; }

        public string StatusMessage { get; private set; }

        /// <summary>Blocks until CloseModalProgressDialog is called.</summary>
        public void ShowModalProgressDialog()
        {
            // A close that came first leaves the flag set, so no dialog is shown that nothing
            // would close.
            if (!_showDialog || _closed || Application.Current == null)
                return;
            _control = new Wizard.Pages.View.ProgressControl();
            _control.SetProgressStatusIndeterminate(_isIndeterminate);
            _control.SetProgress(CurrentProgressValue);
            _control.SetStatusMessage(StatusMessage);
            _dialog = new ProgressDialog(_control);
            _dialog.ShowModal();
        }

        /// <summary>Closing before the dialog shows keeps it from showing; closing twice does nothing.</summary>
        public void CloseModalProgressDialog()
        {
            _closed = true;
            var dialog = _dialog;
            // The field is cleared before closing, so a second call finds null and does nothing.
            _dialog = null;
            // Invoke runs Close on the dialog's dispatcher thread, as WPF requires when the caller
            // is on another thread.
            dialog?.Dispatcher.Invoke(new Action(dialog.Close));
        }

        public void SetProgress(double value)
        {
            CurrentProgressValue = value;
            _control?.SetProgress(value);
        }

        public void SetStatusMessage(string message)
        {
            StatusMessage = message;
            _control?.SetStatusMessage(message);
        }
    }
}
