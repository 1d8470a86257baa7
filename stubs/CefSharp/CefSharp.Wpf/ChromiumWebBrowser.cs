// Stand-in for the IDE (Teltarex Studio host): the embedded Chromium browser library (CefSharp): the WPF browser control. It renders nothing; it keeps its address, handlers and the
// script objects that the page would see.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl, IWebBrowser
    {
        private readonly Dictionary<string, object> _jsObjects = new Dictionary<string, object>();

        public string Address { get; set; }

        public IContextMenuHandler MenuHandler { get; set; }

        public ILifeSpanHandler LifeSpanHandler { get; set; }

        public double ZoomLevel { get; set; }

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        public event EventHandler<LoadErrorEventArgs> LoadError;

        /// <summary>Exposes obj to the page's script as window.name.</summary>
        public void RegisterJsObject(string name, object objectToBind, bool camelCaseJavascriptNames = true)
        {
            _jsObjects[name] = objectToBind;
        }

        public void Dispose()
        {
            _jsObjects.Clear();
            FrameLoadStart = null;
            LoadError = null;
        }
    }
}
