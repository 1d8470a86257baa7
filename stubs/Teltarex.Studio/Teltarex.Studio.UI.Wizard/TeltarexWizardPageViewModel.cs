// Stand-in for the IDE (Teltarex Studio host): base of a wizard page's view model.
using System;
using System.ComponentModel;

namespace Teltarex.Studio.UI.Wizard
{
    public abstract class TeltarexWizardPageViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised when the page allows or forbids going on (Next, or Finish on the last page).</summary>
        public event EventHandler<WizardButtonEnableStatusChangedEventArgs> WizardNextAllowedStatusChanged;

        /// <summary>Header, message and button states the host applies when the page is shown.</summary>
        public abstract WizardPageCustomizer DefaultWizardStateDuringPageLoad { get; }

        /// <summary>Called by the host each time the page is shown.</summary>
        public virtual void LoadPage()
        {
        }

        protected void ChangeWizardNextAllowedStatus(WizardButtonEnableStatusChangedEventArgs e)
        {
            WizardNextAllowedStatusChanged?.Invoke(this, e);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
