/*
 * Carries the popup content and the placement point that a wizard page sends with PopupShow or
 * PopupClose; both are fixed at construction.
 */
using System;
using System.Windows;

namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    public class AsfWizardPopupEventArgs : EventArgs
    {
        public UIElement PopupWindow { get; private set; }
        public Point Location { get; private set; }
        
        public AsfWizardPopupEventArgs(UIElement popupWindow, Point location )
        {
            PopupWindow = popupWindow;
            Location = location;
        }
    }
}
