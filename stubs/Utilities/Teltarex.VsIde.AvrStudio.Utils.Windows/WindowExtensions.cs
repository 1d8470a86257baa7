// Stand-in for the IDE (Teltarex Studio host): window helpers of the IDE's Utilities assembly.
using System.Windows;
using System.Windows.Interop;
using Microsoft.VisualStudio.Shell;
using Forms = System.Windows.Forms;

namespace Teltarex.VsIde.AvrStudio.Utils.Windows
{
    public static class WindowExtensions
    {
        /// <summary>Makes the IDE's main window the owner of the window, when the IDE is there.</summary>
        public static void SetDteMainWindowAsOwner(this Window window)
        {
            var dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte != null)
            {
                new WindowInteropHelper(window).Owner = dte.MainWindow.HWnd;
            }
        }

        /// <summary>Shows a WinForms common dialog owned by the IDE's main window.</summary>
        public static Forms.DialogResult ShowModal(this Forms.CommonDialog dialog)
        {
            return dialog.ShowDialog(Win32Window.FromDteMainWindowHandle());
        }
    }
}
