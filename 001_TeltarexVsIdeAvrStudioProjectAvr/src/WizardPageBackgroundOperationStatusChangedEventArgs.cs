using System;

namespace Teltarex.VsIde.AvrStudio.Project.AvrProjectWizards
{
    /// <summary>
    /// Carries the new state of a wizard page's background operation to
    /// WizardPageBackgroundOperationStatusChangedEventHandler subscribers.
    /// </summary>
    public class WizardPageBackgroundOperationStatusChangedEventArgs : EventArgs
    {
        public WizardPageBackgroundOperationStatusChangedEventArgs(WizardPageBackgroundOperationStatus status)
        {
            Status = status;
        }

        public WizardPageBackgroundOperationStatus Status { get; private set; }
    }
}
