/*
 * Hosts the Start dashboard page and turns what the page submits into an imported project.
 * Initialize picks the route, loads the selected project's saved JSON on the Config route, and
 * builds a Chromium or WPF browser that calls back through StartAutomation. When the page calls
 * setStartContent, OnStartContentUpdated re-finds the old project, downloads an .atzip from the
 * backend and queues the import wizard on the UI dispatcher. Route and the shell are static and
 * shared, while CleanupBrowsers resets the per-session state.
 */
using Acme.DataModel.Model;
using Acme.Utils;
using Acme.Utils.AcmeDebugStatus;
using Teltarex.Acme.ProjectConfig;
using Teltarex.Acme.Server;
using Teltarex.Acme.Utils;
using Teltarex.Acme.Wizard.Pages.ViewModel;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Threading;
using SysForm = System.Windows.Forms;
using SysDraw = System.Drawing;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBox = System.Windows.Forms.MessageBox;
using CefSharp;
using CefSharp.Wpf;


namespace Teltarex.Acme.ChromiumBrowser
{
    public class TeltarexStartHostViewModel : Teltarex.Acme.Utils.ViewModelUtils.ViewModelBase
    {
        /// <summary>
        /// Pack info of the project being reconfigured; non-null means the Config route found an
        /// existing Start project, which later puts the wizard in snapshot mode.
        /// </summary>
        CmsisPackInfo _oldCmsisPackInfo = null;
        private static IVsUIShell _shell;
        private IHttpRequestHandler _httpRequestHandler;
        private bool _isBusy;
        FrameworkElement _browser;
        ProjectInfoViewModel _projectInfoViewModel;
        AcmeProject _acmeProject;

        private bool _isConnectionError = false;
        private string _errorText = string.Empty;

        /// <summary>
        /// The browser engine is started once per process; later hosts reuse it.
        /// </summary>
        public TeltarexStartHostViewModel(IHttpRequestHandler httpRequestHandler)
        {
            _httpRequestHandler = httpRequestHandler;
            CefSettings settings = new CefSettings();
            // Joins this assembly's folder with the subprocess name, e.g. "C:\Ext" gives
            // "C:\Ext\CefSharp.BrowserSubprocess.exe", so the helper must sit beside the assembly.
            settings.BrowserSubprocessPath = new List<string>() { System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CefSharp.BrowserSubprocess.exe" }.Aggregate(Path.Combine);
            settings.CefCommandLineArgs.Add("disable-surfaces", "1"); 
            settings.CefCommandLineArgs.Add("disable-gpu", "1");  
            // Cef.Initialize may only run once per process, so settings built by later instances
            // are ignored.
            if (!Cef.IsInitialized)
                Cef.Initialize(settings);
        }

        /// <summary>
        /// Static, so the route set before the window opens is seen by every instance;
        /// CleanupBrowsers resets it to None.
        /// </summary>
        public static TeltarexStartRoute Route { get; set; }

        public StartAutomation StartObject { get; private set; }

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public FrameworkElement Browser
        {
            get
            {
                return _browser;
            }
            set
            {
                _browser = value;
                OnPropertyChanged("Browser");
            }
        }

        public void Initialize()
        {
            // An existing browser is kept, so reopening does not reload the page or reset the
            // error state.
            if (Browser != null) return;
            IsBusy = false;
            IsConnectionError = false;
            ErrorText = string.Empty;
            bool isConfigRoute = Route == TeltarexStartRoute.Config;
            string atStartContent = isConfigRoute ? GetAtStartContent() : "";
            // GetAtStartContent can show the not-a-Start-project warning, which closes the
            // dashboard and sets Route to None; this check then stops a browser from being built.
            if (isConfigRoute && Route != TeltarexStartRoute.Config) return;
            InitializeBrowser(atStartContent);
        }

        public bool CloseAcmeDashboard()
        {
            CloseToolWindow();
            CleanupBrowsers();
            return true;
        }

        /// <summary>
        /// Clears project state and the route before releasing the browser, so the next Initialize
        /// builds a new browser from a clean state.
        /// </summary>
        public void CleanupBrowsers()
        {
            _oldCmsisPackInfo = null;
            _acmeProject = null;
            Route = TeltarexStartRoute.None;

            // The as-cast with ?. disposes only browsers that implement IDisposable; the reference
            // is cleared either way.
            if (null != Browser)
            {
                (Browser as IDisposable)?.Dispose();
                Browser = null;
            }
        }

        public static void CloseToolWindow()
        {
            IVsWindowFrame teltarexStartToolWin;
            // Must match the Guid attribute on TeltarexStartToolWindow, or the window will not be
            // found and closed.
            var teltarexStartToolWinGuid = new Guid("1BF1FAE6-8A03-43BB-9E78-647A8970413F");
            // FTW_fFindFirst only looks up an existing frame and does not create one, so nothing
            // happens if the window was never opened.
            int hr = Shell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fFindFirst, ref teltarexStartToolWinGuid, out teltarexStartToolWin);
            if (hr == VSConstants.S_OK && teltarexStartToolWin != null)
                teltarexStartToolWin.CloseFrame(0x10100);
        }


        static IVsUIShell Shell
        {
            get { return _shell ?? (_shell = (IVsUIShell)Package.GetGlobalService(typeof(SVsUIShell))); }
        }


        private void InitializeBrowser(string atStartContent)
        {
            // Creates a new automation object per browser and wires its event here, so the page's
            // setStartContent call reaches OnStartContentUpdated.
            StartObject = new StartAutomation(atStartContent);
            StartObject.StartContentUpdated += OnStartContentUpdated;

            string url = string.Format("{0}/#{1}", AcmeDebugStatusSettings.TeltarexStartFrontendURL.TrimEnd('\\').TrimEnd('/'), Route.ToString().ToLowerInvariant());
            // Setting 0 selects Chromium; any other value uses the WPF WebBrowser.
            Browser = (AcmeDebugStatusSettings.StartBrowser == 0) ? GetChromiumBrowser(url, StartObject) : (FrameworkElement)GetWpfBrowser(url, StartObject);
        }

        /// <summary>
        /// Resolves the selected project, loads its old pack info and returns its start file text.
        /// It returns empty when there is no project or start file, or after warning and closing
        /// when the project is not a Start project.
        /// </summary>
        private string GetAtStartContent()
        {
            _acmeProject = AcmeProjectUtils.GetProjectContainingSelectedItem();
            if (_acmeProject == null || _acmeProject.Project == null) return string.Empty;
            PopulateOldCmsisPackInfo(_acmeProject);
            if (_oldCmsisPackInfo == null) { ShowWarningForNullOldCmsisPackInfo(); return string.Empty; }
            string atStartFilePath = _acmeProject.GetAtStartFilePath();
            string jsonContent = string.IsNullOrEmpty(atStartFilePath) ? "" : File.ReadAllText(atStartFilePath);
            return jsonContent;
        }

        private void PopulateOldCmsisPackInfo(AcmeProject project)
        {
            if (project == null || project.Project == null) { _oldCmsisPackInfo = null; return; }
            ProjectSettingsManager projectSettingsManager = new ProjectSettingsManager();
            _oldCmsisPackInfo = projectSettingsManager.ReadCurrentProjectCmsisPackInfo(project);
        }

        private void ShowWarningForNullOldCmsisPackInfo()
        {
            DialogResult result = MessageBox.Show("The current project is NOT an Teltarex Start project.", "Teltarex Start", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            CloseAcmeDashboard();
        }

        private void PopulateOldCmsisPackInfoForReconfiguredProject()
        {
            // Finds the project named after the .cproj beside the old unzipped pack and reloads
            // pack info from it; if none is found, it warns and closes.
            string oldCmsisProjName = GetProjectNameFromCmsisPackInfoUnzippedFilePath(_oldCmsisPackInfo.CmsisPackUnZippedFilePath);
            AcmeProject acmeProject = DteProjectUtils.GetProject(oldCmsisProjName);
            PopulateOldCmsisPackInfo(acmeProject);
            if (_oldCmsisPackInfo == null) { ShowWarningForNullOldCmsisPackInfo(); }
        }


        void OnStartContentUpdated(object sender, EventArgs e)
        {
            // Runs when the page calls setStartContent: marks busy, re-checks the old project,
            // downloads the generated .atzip and starts the wizard, then clears busy.
            IsBusy = true;

            // GetTempFileName creates an empty .tmp file; only its name is reused with the .atzip
            // extension, so the download goes to a separate path.
            string tempAtzipFileName = Path.ChangeExtension(Path.GetTempFileName(), ".atzip");
            bool hadOldCmsisPackInfo = _oldCmsisPackInfo != null;
            PopulateOldCmsisPackInfoDuringProjectGenerate();
            // Old pack info existed but could not be found again; the warning has already closed
            // the dashboard, so no download is made.
            if (hadOldCmsisPackInfo && _oldCmsisPackInfo == null) { IsBusy = false; return; }
            if (DownloadAtZip(StartObject.AtStartContent, tempAtzipFileName))
                LaunchImportWizard(tempAtzipFileName);

            IsBusy = false;
        }

        private void PopulateOldCmsisPackInfoDuringProjectGenerate()
        {
            // Reconfiguration only: re-resolves the old pack info against the project selected
            // now, not the one selected when the page opened.
            if (_oldCmsisPackInfo != null)
            {
                string oldCmsisProjName = GetProjectNameFromCmsisPackInfoUnzippedFilePath(_oldCmsisPackInfo.CmsisPackUnZippedFilePath);
                AcmeProject selectedProject = AcmeProjectUtils.GetProjectContainingSelectedItem();
                updateAtStartContent(selectedProject,oldCmsisProjName);                
            }            
        }
        /// <summary>
        /// updateAtStartContent
        /// </summary>
        /// <param name="selectedProject">selectedproject may be null after closing start window</param>
        private void updateAtStartContent(AcmeProject selectedProject, string oldCmsisProjName)
        {
           // Same project still selected: GetAtStartContent is called to reload _acmeProject and
           // _oldCmsisPackInfo, and its returned text is not used. Otherwise, including a null
           // selection, the project is looked up by its .cproj name.
           if (selectedProject?.Project?.Name == oldCmsisProjName)
            {
               GetAtStartContent();
            }
            else
            {
                PopulateOldCmsisPackInfoForReconfiguredProject();
            }
        }

        private bool DownloadAtZip(string jsonContent, string targetFile)
        {
            try
            {
                // DownloadFile gets the JSON and the backend generate URL and writes the result to
                // targetFile; reaching the return means it did not throw.
                string url = string.Format("{0}/api/v1/generate/?format=atzip&compilers=['teltarex_studio']&file_name_base=TeltarexStartProject",AcmeDebugStatusSettings.TeltarexStartBackendURL);
                _httpRequestHandler.DownloadFile(url, jsonContent, targetFile);
                return true;
            }
            catch (Exception e)
            {
                // An "Invalid URI" message points the user to the URL settings; any other failure
                // shows the exception text. Both cases return false.
                if(e.Message.Contains("Invalid URI"))
                {
                    MessageBox.Show(string.Format("Could not download contents from the server, check Tools->Options->Teltarex Start->Settings and ensure URLs starts with http:// or https:// "));
                }
                else
                {
                    MessageBox.Show(string.Format("Could not download contents from the server.{0}Exception thrown : {1}", Environment.NewLine, e.Message));
                }
            }
            return false;
        }


        private void LaunchImportWizard(string targetFile)
        {
            if (string.IsNullOrEmpty(targetFile) || !File.Exists(targetFile))
                return;

            System.Windows.Application curApp = System.Windows.Application.Current;
            if (curApp != null)
            {
                // Queued on the UI dispatcher so the wizard and dialog are created on the UI
                // thread; this method returns before the wizard runs.
                curApp.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // With old pack info the wizard snapshots the existing project and skips the
                    // project dialog. Otherwise the user confirms the project settings first, and
                    // Cancel stops before the OK command.
                    bool shouldCreateSnapshot = _oldCmsisPackInfo != null;

                    CmsisPackInfo cmsisPackInfo = new CmsisPackInfo();
                    cmsisPackInfo.CmisPackZipFilePath = targetFile;

                    _projectInfoViewModel = new ProjectInfoViewModel(false);
                    var wizardViewModel = new ImportGpdscPackageWindowViewModel(cmsisPackInfo, _oldCmsisPackInfo, shouldCreateSnapshot, shouldCreateSnapshot ? null : _projectInfoViewModel, _acmeProject);
                    _projectInfoViewModel.ProjectName = cmsisPackInfo.Name;
                    if (!shouldCreateSnapshot)
                    {
                        _projectInfoViewModel.ShowProjectConfigurationWindow(wizardViewModel);
                        if (_projectInfoViewModel.DialogResult == DialogResult.Cancel) { return; }
                    }
                    wizardViewModel.OkButtonClickCmd.Execute(null);
                }));
            }
        }

        private FrameworkElement GetChromiumBrowser(string url, StartAutomation startObject)
        {
  
            // disabling options in the context menus nullifies their function (Back, Reload, Settings etc.)
            ChromiumWebBrowser chromiumBrowser = new ChromiumWebBrowser();
            chromiumBrowser.MenuHandler = new CustomContextMenuHandler();
            // Popups are not opened inside the host; http and https targets go to the system's
            // default handler.
            chromiumBrowser.LifeSpanHandler = new BrowserLifeSpanHandler();

            chromiumBrowser.Address = url;
            // Exposes StartAutomation to page script as the global "external", the same name the
            // WPF browser's window.external gives.
            chromiumBrowser.RegisterJsObject("external", startObject, true);
            chromiumBrowser.FrameLoadStart += new EventHandler<FrameLoadStartEventArgs>(OnFrameLoadStart);
            chromiumBrowser.LoadError += Browser_LoadError;
            return chromiumBrowser;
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

        private void Browser_LoadError(object sender, LoadErrorEventArgs e)
        {
            // Aborted and None are not treated as connection failures; any other code sets the
            // error flag and message.
            if (e.ErrorCode != CefSharp.CefErrorCode.Aborted && e.ErrorCode != CefSharp.CefErrorCode.None)
            {
                IsConnectionError = true;
                var url = AcmeDebugStatusSettings.TeltarexStartFrontendURL.TrimEnd('\\').TrimEnd('/');
                ErrorText = string.Format("Failed to connect {0} : {1} \n", url, e.ErrorCode)
                           + "Please reopen this window when internet is available.";
            }
        }

        private void OnFrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            System.Windows.Application curApp = System.Windows.Application.Current;
            if (curApp != null)
                curApp.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (Browser != null)
                        (Browser as ChromiumWebBrowser).ZoomLevel = AcmeDebugStatusSettings.ZoomLevel;
                }));
        }

        private FrameworkElement GetWpfBrowser(string url, StartAutomation startObject)
        {
            System.Windows.Controls.WebBrowser wpfBrowser = new System.Windows.Controls.WebBrowser();
            // ObjectForScripting needs a COM-visible object, which StartAutomation is; the page
            // reaches it as window.external.
            wpfBrowser.ObjectForScripting = startObject;
            wpfBrowser.ContextMenu = null;

            wpfBrowser.Navigate(url);

            return wpfBrowser;
        }

        public string GetProjectNameFromCmsisPackInfoUnzippedFilePath(String unzippedFilePath)
        {
            // Takes the first .cproj in the folder that holds the unzipped file, and returns its
            // name without the extension. For example, "My.App.cproj" gives "My.App".
            string projectFileName = Path.GetFileName(Directory.GetFiles(Path.GetDirectoryName(unzippedFilePath), "*.cproj").FirstOrDefault());
            // Returns empty when the folder holds no .cproj file.
            return string.IsNullOrEmpty(projectFileName) ? "" : Path.GetFileNameWithoutExtension(projectFileName);
        }
    }
}
