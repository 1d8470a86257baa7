/*
 * Pushes lists of ErrorTask entries into the Visual Studio error list through one shared static
 * provider, and lets the user jump from an entry to its spot in the source. SetErrorListprovider
 * must be called before WriteVisualStudioErrorList, which uses the stored provider directly. Each
 * write replaces the whole list, sorted by line, and hooks every task's Navigate event to
 * TaskNavigate, which opens the file and moves the caret. The count helpers are extension methods
 * that tally entries by category.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;

namespace Fdk.Common
{
    // This class provides help for the management of the error list 
    public static class ErrorListManager
    {
        #region Private Member Variables
        private static ErrorListProvider _errorListProvider;
        /// <summary>
        /// Makes concurrent WriteVisualStudioErrorList calls finish their clear-and-fill one at a
        /// time.
        /// </summary>
        private static object _sysLock = new object();
        #endregion
        #region Public Functions
        public static void SetErrorListprovider(ErrorListProvider errorListProvider)
        {
            _errorListProvider = errorListProvider;
        }
        // Counts the number of errors within an error entry list.
        public static int GetErrorCount(this IList<ErrorTask> errorTasks)
        {
            return errorTasks.Count(errorTask => errorTask.ErrorCategory == TaskErrorCategory.Error);
        }
        // Counts the number of warnings within an error entry list.
        public static int GetWarningCount(this IList<ErrorTask> errorTasks)
        {
            // Message entries count as warnings, so one Warning and two Message entries give 3.
            return errorTasks.Count(errorTask => errorTask.ErrorCategory == TaskErrorCategory.Warning
                                                || errorTask.ErrorCategory == TaskErrorCategory.Message);
        }
        // Writes out a list of ErrorTask to the Visual Studio error list
        public static void WriteVisualStudioErrorList(IList<ErrorTask> errorInfos)
        {
            lock (_sysLock)
            {
                // Order the ErrorTasks by line number so we can attempt to show errors
                // in their sequential order within the code
                List<ErrorTask> errorList = errorInfos.OrderBy(x => x.Line).ToList();
                // Clearing first means each call replaces the earlier entries instead of appending
                // to them.
                _errorListProvider.Tasks.Clear();

                foreach (ErrorTask errorTask in errorList)
                {
                    errorTask.Navigate += TaskNavigate;
                    _errorListProvider.Tasks.Add(errorTask);
                }
            }
        }

        public static void ClearErrorListProvider()
        {
            // The null check lets this run before any provider has been set.
            if (_errorListProvider != null)
            {
                _errorListProvider.Tasks.Clear();
            }
        }

        private static void TaskNavigate(object sender, System.EventArgs e)
        {
            // Each step below returns quietly when a service, frame or buffer is unavailable, so
            // navigation then does nothing.
            TaskListItem task = sender as TaskListItem;
            if (task == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(task.Document))
            {
                return;
            }

            var documentOpener = Package.GetGlobalService(typeof(IVsUIShellOpenDocument)) as IVsUIShellOpenDocument;
            if (documentOpener == null)
            {
                return;
            }

            IVsWindowFrame frame;
            IServiceProvider p;
            IVsUIHierarchy h;
            // The code view id is used both to open the document and to navigate within it.
            System.Guid viewId = VSConstants.LOGVIEWID_Code;
            uint id;

            documentOpener.OpenDocumentViaProject(task.Document, ref viewId,
                out p, out h, out id, out frame);
            if (frame == null)
            {
                return;
            }

            object buffer;
            frame.GetProperty((int) (__VSFPROPID.VSFPROPID_DocData), out buffer);
            if (buffer == null)
            {
                return;
            }

            // DocData may be the text buffer itself or an object that provides one, so both shapes
            // are tried.
            var textBuffer = buffer as VsTextBuffer;
            if (textBuffer == null)
            {
                var bufferProvider = buffer as IVsTextBufferProvider;
                if (bufferProvider != null)
                {
                    IVsTextLines lines;
                    bufferProvider.GetTextBuffer(out lines);
                    textBuffer = lines as VsTextBuffer;
                }
            }

            if (textBuffer == null)
            {
                return;
            }

            var textManager = Package.GetGlobalService(typeof(VsTextManagerClass)) as IVsTextManager;
            if (textManager == null)
            {
                return;
            }

            textManager.NavigateToLineAndColumn(textBuffer, ref viewId,
                task.Line, task.Column < 0 ? 0 : task.Column,
                task.Line, task.Column < 0 ? 0 : task.Column);
        }
        #endregion       
    }
}
