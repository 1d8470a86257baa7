/*
 * COM-visible bridge that page script uses to read the start JSON and push new content;
 * setStartContent stores the content and then raises StartContentUpdated with a null sender.
 */
using Teltarex.Acme.Server;
using EnvDTE;
using EnvDTE80;
using System;
using System.Runtime.InteropServices;

namespace Teltarex.Acme.ChromiumBrowser
{
    [ComVisible(true)]
    public class StartAutomation
    {
        public StartAutomation(string content)
        {
            AtStartContent = content;
        }

        public string AtStartContent { get; set; }

        /// <summary>
        /// The empty delegate lets the event fire with no subscribers.
        /// </summary>
        public event EventHandler StartContentUpdated = delegate {};

        public bool isSupportRequired()
        {
            return true;
        }

        public string getStartContent()
        {
            return AtStartContent;
        }

        public void setStartContent(string content)
        {
            AtStartContent = content;
            StartContentUpdated(null, new EventArgs());
        }

    }
}
