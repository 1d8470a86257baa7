/*
 * Defines a Visual Studio tool window pane captioned "MCC" that hosts an MCCHost;
 * MCCHost.CloseToolWindow locates the pane through its Guid attribute.
 */
using System.Runtime.InteropServices;
using Acme.Utils;
using Teltarex.Acme.Server;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.Acme.ChromiumBrowser
{    
    [Guid("E5B56FAE-5FF8-4947-97CA-6352D946006E")]
    public class MCCToolWindow : ToolWindowPane
    {
        public MCCToolWindow() : base(null)
        {
            Caption = "MCC";

            BitmapResourceID = 301;
            BitmapIndex = 4;

            Content = new MCCHost(new HttpRequestHandler());
        }
    }
}
