// Stand-in for the IDE (Teltarex Studio host): whether a wizard button is to be enabled.
using System;

namespace Teltarex.Studio.UI.Wizard
{
    public class WizardButtonEnableStatusChangedEventArgs : EventArgs
    {
        public WizardButtonEnableStatusChangedEventArgs(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; }
    }
}
