/*
 * Writes messages to a dedicated pane in the Visual Studio Output window. The pane is created on
 * first use and cached in a static field shared by all methods. GetOutputWindowPane forces the
 * Output window to exist and shows it, creates the pane under a fixed GUID and then fetches it;
 * any failure there yields null. Log drops messages while no pane can be obtained and retries on
 * the next call. Clear and Activate absorb the error that a missing pane causes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;

namespace Fdk.Common.OutputLogger
{
    public static class FdkPackageOutputLogger
    {
        /// <summary>
        /// Null until a pane has been obtained; once set, it is reused and never reset.
        /// </summary>
        static IVsOutputWindowPane _outputWindowPane;
        
        static readonly Guid OutputWindowPaneGuid = new Guid("{C651B5A4-383C-4DAA-B441-013E0364C851}");

        // get the output window pane, create one if necessary
        static IVsOutputWindowPane GetOutputWindowPane()
        {
            try
            {
                IVsOutputWindowPane pane = null;

                // make sure Output Window is visible
                var oUIShell = (IVsUIShell)Package.GetGlobalService(typeof(SVsUIShell));
                System.Guid oOutputWindowGuid = new Guid("{34e76e81-ee4a-11d0-ae2e-00a0c90fffc3}"); // Output Window          
                IVsWindowFrame oOutputWindowFrame = null;
                // CTW_fForceCreate creates the tool window if it does not exist yet, so a frame is
                // available to show.
                ErrorHandler.ThrowOnFailure(oUIShell.FindToolWindow((uint)__VSCREATETOOLWIN.CTW_fForceCreate, ref oOutputWindowGuid, out oOutputWindowFrame));

                if (oOutputWindowFrame != null)
                {
                    oOutputWindowFrame.Show();
                }
                
                // get the output window pane and create one if necessary, register own output window pane so can have its own output content (we will not mix our output with other printouts from the Output window)
                var outputWindow = (IVsOutputWindow)Package.GetGlobalService(typeof(SVsOutputWindow));
                Guid paneGuid = OutputWindowPaneGuid;
                
                // The two zeros are fInitVisible and fClearWithSolution, so the pane starts hidden
                // and is not cleared with the solution; Log activates it afterwards.
                ErrorHandler.ThrowOnFailure(outputWindow.CreatePane(ref paneGuid, "XDK Packaging", 0, 0));
                ErrorHandler.ThrowOnFailure(outputWindow.GetPane(ref paneGuid, out pane));
            
                return pane;
            }
            catch (Exception)
            {
                // swallow the exception
            }

            return null;
        }

        public static void Log(string message)
        {
            if (_outputWindowPane == null)
            {
                var pane = GetOutputWindowPane();
                if (pane == null)
                {
                    // Without a pane the message is discarded; the field stays null, so the next
                    // call tries again.
                    return;
                }
                _outputWindowPane = pane;
                _outputWindowPane.Activate();
            }

            // The newline is written by a separate call so each message ends on its own line.
            _outputWindowPane.OutputStringThreadSafe(message); 
            _outputWindowPane.OutputStringThreadSafe("\n");
        }

        public static void Log(List<string> messages)
        {
            foreach (var message in messages)
                Log(message);
        }

        public static void Clear()
        {
            if (_outputWindowPane == null)
            {
                _outputWindowPane = GetOutputWindowPane();
            }
            
            try
            {
                // If no pane could be obtained, this call throws on the null field and the empty
                // catch absorbs it.
                _outputWindowPane.Clear();
            }
            catch
            {
            }
        }

        public static void Activate()
        {
            if (_outputWindowPane == null)
            {
                _outputWindowPane = GetOutputWindowPane();
            }

            try
            {
                _outputWindowPane.Activate();
            }
            catch
            {
            }
        }

        public static void ActivateOutputWindow()
        {
            DTE dte = (DTE) Package.GetGlobalService(typeof(DTE));
            if (dte != null)
                dte.ExecuteCommand("View.Output", "");
        }

        public static Guid OuputPaneGuid()
        {
            // Returns Guid.Empty until a pane has been cached.
            return _outputWindowPane != null ? OutputWindowPaneGuid : new Guid();
        }
    }
}
