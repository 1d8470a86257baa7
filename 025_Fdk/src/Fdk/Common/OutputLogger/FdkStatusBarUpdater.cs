/*
 * Shows a message in the Visual Studio status bar, and does nothing when the status bar service
 * cannot be obtained.
 */
using System.Security.Permissions;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Fdk.Common.OutputLogger
{
    public class FdkStatusBarUpdater
    {
        public static void UpdateStatusBarText(string statusMessage )
        {
            var statusBar = Package.GetGlobalService(typeof (SVsStatusbar)) as IVsStatusbar;
            
            if (statusBar == null)
            {
                return;
            }

            statusBar.SetText(statusMessage);
        }

    }
}
