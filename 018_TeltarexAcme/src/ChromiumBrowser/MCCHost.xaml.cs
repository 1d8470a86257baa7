/*
 * Hosts a web page inside a Visual Studio tool window. The view model sets up CefSharp once per
 * process. When the control loads, it builds either a Chromium browser or the WPF WebBrowser
 * pointed at a local address, chosen by a debug setting. It exposes Browser, IsBusy,
 * IsConnectionError and ErrorText with change notifications for the XAML bindings. Chromium load
 * errors fill the error flag and text, and each frame load reapplies a configured zoom on the UI
 * thread. Closing finds the tool window through the shell, closes its frame, disposes the browser
 * and resets the shared static Route.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Acme.DataModel.Model;
using Teltarex.Acme.Server;
using Acme.Utils;
using AcmeDebugStatus = Acme.Utils.AcmeDebugStatus;
using Teltarex.Acme.Utils.ViewModelUtils;
using Teltarex.Acme.Wizard.Pages.ViewModel;
using Teltarex.Studio.Services;
using CefSharp;
using CefSharp.Wpf;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using UserControl = System.Windows.Controls.UserControl;

namespace Teltarex.Acme.ChromiumBrowser
{
    /// <summary>
    /// Interaction logic for MCCHost.xaml
    /// </summary>
    public partial class MCCHost : UserControl
    {
        private MCCHostViewModel _viewmodel;  

        public MCCHost(Teltarex.Acme.Server.IHttpRequestHandler httpRequestHandler)
        {           
            this.InitializeComponent();
            // Browser creation waits for Loaded rather than running in the constructor; Initialize
            // returns early once Browser is set, so a later Loaded event does not build a second
            // browser.
            this.Loaded += OnLoaded;

            _viewmodel = new MCCHostViewModel(httpRequestHandler);
            // The view model becomes the binding source, so its property-change notifications
            // drive the XAML.
            this.DataContext = _viewmodel;    
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _viewmodel.Initialize();
        }

    }

    internal class MCCHostViewModel : ViewModelBase
    {
        private CmsisPackInfo _oldCmsisPackInfo;
        /// <summary>
        /// Static cache filled lazily by the Shell property and shared by all instances, since
        /// CloseToolWindow is static too.
        /// </summary>
        private static IVsUIShell _shell;

        private IHttpRequestHandler _httpRequestHandler;
        
        private bool _isBusy;
        
        public enum MCCRoute
        {            
            None,
            Config,
            Project,
            Examples
        }
        public StartAutomation StartObject { get; private set; }
        /// <summary>
        /// Static, so every view model instance reads the same route; CleanupBrowsers resets it to
        /// None.
        /// </summary>
        public static MCCRoute Route { get; set; }


        private FrameworkElement _browser;
        /// <summary>
        ///     Main Browser.
        /// </summary>
        public FrameworkElement Browser
        {
            get { return _browser; }
            set
            {
                _browser = value;
                OnPropertyChanged("Browser");
            }
        }

        private bool _startProject = true;
        private bool _isConnectionError = false;
        private string _errorText = string.Empty;

        private AcmeProject _acmeProject;
        private ProjectInfoViewModel _projectInfoViewModel;


        public MCCHostViewModel(Teltarex.Acme.Server.IHttpRequestHandler httpRequestHandler)
        {
            _httpRequestHandler = httpRequestHandler;
            CefSettings settings = new CefSettings();
            // Folds Path.Combine over the list, giving the directory of the running assembly
            // joined with the subprocess executable name.
            settings.BrowserSubprocessPath = new List<string>
            {
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                "CefSharp.BrowserSubprocess.exe",
            }.Aggregate(Path.Combine);

            settings.CefCommandLineArgs.Add("disable-surfaces", "1"); //This is required and disables accelerated rendering, which limits scrollbar being rendered on Chromium.
            settings.CefCommandLineArgs.Add("disable-gpu", "1");

            // Cef.Initialize is guarded so that a second view model in the same process reuses the
            // existing CEF setup instead of initializing it again.
            if (!Cef.IsInitialized)
            {
                Cef.Initialize(settings);
            }
        }

        public void Initialize()
        {
            // A browser that already exists means setup has run, so the status fields below are
            // not reset.
            if (Browser != null) return;
            IsBusy = false;
            IsConnectionError = false;
            ErrorText = string.Empty;           
           if (GetAtStartContent() == null)
            {
                CloseAcmeDashboard();
                return;
            }

            // Passes GetAtStartContent() only when Route is Config; any other route passes an
            // empty string.
            InitializeBrowser(Route == MCCRoute.Config ? GetAtStartContent() : "");
            return;
        }

        private string GetAtStartContent()
        {
            return "";
        }

        private void InitializeBrowser(string atMCCContent)
        {

            string cmsisStandaloneUrl = "http://localhost:3000";
            // A StartBrowser value of 0 selects Chromium and any other value selects the WPF
            // WebBrowser. Only the Chromium path attaches the load-error and zoom handlers.
            Browser = AcmeDebugStatus.AcmeDebugStatusSettings.StartBrowser == 0
               ? GetChromiumBrowser(cmsisStandaloneUrl, null)
               : GetWpfBrowser(cmsisStandaloneUrl, null);

        }


        private void ShowWarningForNullOldCmsisPackInfo()
        {
            // The modal dialog blocks until dismissed, and only then is the dashboard closed.
            var dialogResult = MessageBox.Show("The current project is NOT an Teltarex Start project.", "Teltarex Start",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Exclamation);
            CloseAcmeDashboard();
        }

        private void OnMCCContentUpdated(object sender, EventArgs e)
        {
            IsBusy = true;
            IsBusy = false;
        }

        /// <summary>
        ///     This is to show that the web app etc. is busy.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        /// <summary>
        ///     Close the tool window.
        /// </summary>
        /// <returns></returns>
        public bool CloseAcmeDashboard()
        {
            // The frame is closed before the browser is disposed, so the window is gone before its
            // content is torn down.
            CloseToolWindow();
            CleanupBrowsers();        


            return true;
        }

        public void CleanupBrowsers()
        {


            // Clearing these fields and the static Route leaves the next Initialize starting from
            // scratch.
            _oldCmsisPackInfo = null;
            _acmeProject = null;
            Route = MCCRoute.None;

            if (Browser != null)
            {
                // Dispose runs only when the browser type implements IDisposable; otherwise only
                // the reference is dropped.
                var disposable = Browser as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }

                // Setting null raises the Browser change notification so the view releases the
                // control, and it lets a later Initialize build a new browser.
                Browser = null;
            }
        }

        /// <summary>
        ///     Remove tool window references.
        /// </summary>
        public static void CloseToolWindow()
        {
            var guidString = "E5B56FAE-5FF8-4947-97CA-6352D946006E";
            // The same GUID appears on MCCToolWindow's Guid attribute, so this lookup targets that
            // pane.
            var guid = new Guid(guidString);
            const uint WINDOW_FIND_FLAG = 0x800000u;
            IVsWindowFrame windowFrame;

            // The frame is closed only when the shell reports S_OK and returns a non-null frame;
            // otherwise nothing happens.
            int result = Shell.FindToolWindow(WINDOW_FIND_FLAG, ref guid, out windowFrame);
            if ((result == VSConstants.S_OK) && (windowFrame != null))
                windowFrame.CloseFrame(0x10100u);

        }


        /// <summary>
        ///     Get a browser with the given url.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="startObject"></param>
        /// <returns></returns>
        private FrameworkElement GetWpfBrowser(string url, StartAutomation startObject)
        {
            var wpfBrowser = new System.Windows.Controls.WebBrowser();
            wpfBrowser.Navigate(url);
            return wpfBrowser;
        }

        /// <summary>
        ///     Get a browser with the given url.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="startObject"></param>
        /// <returns></returns>
        private FrameworkElement GetChromiumBrowser(string url, StartAutomation startObject)
        {

            var browser = new ChromiumWebBrowser
            {
                Address = url
            };
            browser.FrameLoadStart += OnFrameLoadStart;
            browser.LoadError += Browser_LoadError;

            return browser;

        }

        public bool IsConnectionError
        {
            get { return _isConnectionError; }
            set
            {
                _isConnectionError = value;
                OnPropertyChanged("IsConnectionError");
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }

        private static IVsUIShell Shell
        {
            // Fetched on first use through Package.GetGlobalService and then kept in the static
            // field.
            get { return _shell ?? (_shell = (IVsUIShell)Package.GetGlobalService(typeof(SVsUIShell))); }
        }
   
         void Browser_LoadError(object sender, LoadErrorEventArgs e)
        {
            //ERR_ABORTED = -3, // An operation was aborted (due to user action).
            // Do not show this as an error.
            if (e.ErrorCode == CefErrorCode.Aborted) return;

            // No error.
            if (e.ErrorCode == CefErrorCode.None) return;

            IsConnectionError = true;
            var url = AcmeDebugStatus.AcmeDebugStatusSettings.TeltarexStartFrontendURL.TrimEnd('\\').TrimEnd('/');
            ErrorText = string.Format("Failed to connect {0} : {1} \n", url, e.ErrorCode) +
                        "Please reopen this window when internet is available.";
        }

     

        private void OnFrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            // The dispatcher call moves the zoom change onto the UI thread; if Application.Current
            // is null, the zoom is skipped. The cast assumes Chromium, which holds because only
            // GetChromiumBrowser attaches this handler.
            var app = Application.Current;
            if (app != null)
                app.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (Browser != null)
                        (Browser as ChromiumWebBrowser).ZoomLevel = AcmeDebugStatus.AcmeDebugStatusSettings.ZoomLevel;
                }));
        }
    }
}
