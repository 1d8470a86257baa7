using System;
using Microsoft.VisualStudio.Shell.Interop;

namespace Acme.Utils.AcmeDebugStatus
{
    /// <summary>
    /// Writes START messages to their own pane of the IDE output window, or to the console where
    /// there is no IDE.
    /// </summary>
    public class OutputWindowLogger
    {
        private static Guid _paneGuid = new Guid("6F1B0A44-5C6B-4E0F-9C6C-2D7F5E1C8A31");
        private IVsOutputWindowPane _pane;

        public void LogMessage(string message)
        {
            try
            {
                if (_pane == null)
                    _pane = GetPane();
            }
            catch (Exception)
            {
                // No IDE (tests, tools): the console takes the messages.
            }
            if (_pane != null)
                _pane.OutputStringThreadSafe(message + Environment.NewLine);
            else
                Console.WriteLine(message);
        }

        private static IVsOutputWindowPane GetPane()
        {
            var outputWindow = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsOutputWindow)) as IVsOutputWindow;
            if (outputWindow == null)
                return null;
            outputWindow.CreatePane(ref _paneGuid, Global.ProductName, 1, 1);
            outputWindow.GetPane(ref _paneGuid, out IVsOutputWindowPane pane);
            return pane;
        }
    }
}
