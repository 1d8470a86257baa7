/*
 * CefSharp life-span handler whose real work is in OnBeforePopup: no popup browser is created, and
 * absolute http or https targets open outside the host. The other callbacks do nothing.
 */
using System;
using System.Diagnostics;
using CefSharp;

namespace Teltarex.Acme.ChromiumBrowser
{
    /// <summary>
    /// https://github.com/cefsharp/CefSharp/blob/cefsharp/43/CefSharp.MinimalExample.WinForms/BrowserLifeSpanHandler.cs
    /// </summary>
    public class BrowserLifeSpanHandler : ILifeSpanHandler
    {
        public bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            return true;
        }

        public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
        }

        /// <summary>
        /// https://github.com/cefsharp/CefSharp/blob/c1d168f30539aac8763c32a4e2e0765f9bc1c36f/CefSharp.MinimalExample.WinForms/BrowserLifeSpanHandler.cs
        /// </summary>
        public bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, 
                                               string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, 
                                               IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, 
                                               ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            // The out value must be set; null means no CefSharp-managed browser is supplied for
            // the popup.
            newBrowser = null;
            Uri targetUri;
            if (Uri.TryCreate(targetUrl, UriKind.Absolute, out targetUri)
                && (targetUri.Scheme == Uri.UriSchemeHttp || targetUri.Scheme == Uri.UriSchemeHttps))
                Process.Start(targetUri.AbsoluteUri);
            // Returning true cancels the popup, whatever the target.
            return true;
        }
    }
}
