/*
 * Empties the browser's context menu before it is shown, so right-click offers no commands. The
 * other callbacks return false or do nothing, leaving CEF's default handling of an empty menu.
 */
using System.Linq;
using CefSharp;
using CefSharp.Wpf;

namespace Teltarex.Acme.ChromiumBrowser
{
    /// <summary>
    /// https://github.com/cefsharp/CefSharp/blob/cefsharp/43/CefSharp.Example/Handlers/CustomContextMenuHandler.cs
    /// </summary>
    public class CustomContextMenuHandler : IContextMenuHandler
    { 
        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            //Remove the unwated options from context menu
            model.Clear();
        }

        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            // False: no command is handled here, and none can arrive from the cleared menu.
            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {
        }

        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            return false;
        }
    }
}
