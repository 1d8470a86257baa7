// Stand-in for the IDE (Teltarex Studio host): a WinForms owner handle for the IDE's main window.
using System;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Utils.Windows
{
    public class Win32Window : IWin32Window
    {
        public Win32Window(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        /// <summary>
        /// The IDE's main window, or a zero handle (no owner) when no DTE is registered.
        /// </summary>
        public static IWin32Window FromDteMainWindowHandle()
        {
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            return new Win32Window(dte == null ? IntPtr.Zero : dte.MainWindow.HWnd);
        }
    }
}
