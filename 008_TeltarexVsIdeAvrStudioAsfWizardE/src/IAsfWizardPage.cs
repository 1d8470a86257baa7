/*
 * Page contract. The control calls Initialize with the wizard state when adding a page, LoadPage
 * after the page enters the panel, and LeavePage before it is removed. PopupShow and PopupClose
 * ask the host to show or hide a popup.
 */
using System;

namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    public interface IAsfWizardPage
    {
        IAsfWizardState State { get; set; }
        void Initialize(IAsfWizardState state);
        void LoadPage();
        void LeavePage();
        void RefreshPage();
        bool TryLeavePage(out string reason);
        void SetFocusToDefaultControl();
        event EventHandler<EventArgs> PageTitleChanged;
        event EventHandler<EventArgs> PageSubTitleChanged;
        string PageTitle { get; set; }

        event EventHandler<AsfWizardPopupEventArgs> PopupShow;
        event EventHandler<AsfWizardPopupEventArgs> PopupClose;
    }
}
