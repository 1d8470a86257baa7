/*
 * Visual Studio tool window hosting the Start dashboard with an HttpRequestHandler. Its Guid is
 * the one CloseToolWindow searches for, so the two must stay equal.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CefSharp;
using Teltarex.Acme.Server;

namespace Teltarex.Acme.ChromiumBrowser
{
    [Guid("1BF1FAE6-8A03-43BB-9E78-647A8970413F")]
    public class TeltarexStartToolWindow : ToolWindowPane
    {
        public TeltarexStartToolWindow() : base(null)
        {
            this.Caption = "Teltarex | START";
            this.BitmapResourceID = 301;
            this.BitmapIndex = 4;

            this.Content = new TeltarexStartHost(new HttpRequestHandler());
        }
    }
}
