using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FileCompare;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Providers;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Automation;
using Teltarex.VsIde.AvrStudio.Asf.Common;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.AsfPackage.Automation;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Teltarex.VsIde.AvrStudio.AsfPackage
{
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]                         // Help/About dialog info
    [ProvideMenuResource(1000, 1)]                                                                      // This attribute is needed to let the shell know that this package exposes some menus.
    [ProvideOptionPage(typeof(OptionsPage.ControlOptionsPage), "Teltarex Software Framework", "General", 0, 0, true)]
    [ProvideOptionPage(typeof(OptionsPage.FileCompareOptionsPage), "Teltarex Software Framework", "File Compare", 0, 0, true)]
    [ProvideOptionPage(typeof(OptionsPage.AsfDirectoryOptionsPage), "Teltarex Software Framework", "Custom Distribution Settings", 0, 0, true)]
    [Guid(GuidList.guidAsfPkgString)]
    [ProvideService(typeof(IAsfVersionInfoService))]
    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}")]
    [ProvideOptionPage(typeof(OptionsPage.NewExampleProjectOptionsPage), "Teltarex Software Framework", "Example Projects", 0, 0, true)]
    [ProvideAutomationObject("Asf.Automation")]
    [ProvideAutomationObject("AsfModuleSelection.Automation")]
    [ProvideAutomationObject("AsfExampleProjectSelection.Automation")]
    [ProvideAutomationObject("AsfExampleProjectSearch.Automation")]
    public sealed class AsfPackage : Package
    {
        /// <summary>
        /// Error code reported when the package initialization fails.
        /// </summary>
        private const int ProgramInitializationFailedCode = 14000;

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method we call the <see cref="CreateService"/>
        /// to create <see cref="Teltarex.Studio.Services.IAsfVersionInfoService"/>
        /// </summary>
        public AsfPackage()
        {
            // add our custom created service into the Container
            ServiceCreatorCallback asfVersionInfoServiceCallBack = CreateService;
            ((IServiceContainer)this).AddService(typeof(IAsfVersionInfoService), asfVersionInfoServiceCallBack, true);
        }

        /// <summary>
        /// This is the callback function to create the custom <see cref="Teltarex.Studio.Services.IAsfVersionInfoService"/> Service.
        /// </summary>
        /// <param name="container">The parent container of this package.</param>
        /// <param name="serviceType">The service type.</param>
        /// <returns>An instance of the custom created service.</returns>
        private static object CreateService(IServiceContainer container, Type serviceType)
        {
            // Create our service
            return serviceType == typeof(IAsfVersionInfoService)
                       ? AsfVersionInfoService.Instance
                       : null;
        }

        /// <summary>
        /// This function implements the global packge automation object using tools/options call.
        /// </summary>
        /// <param name="name">The name of the automation package.</param>
        /// <returns></returns>
        protected override object GetAutomationObject(string name)
        {
            // Both "AsfModuleSelection.Automation" and "Asf.Automation" map to the same singleton,
            // so callers using either name share one automation object; any other name falls
            // through to the base package.
            switch (name)
            {
                case "AsfModuleSelection.Automation":
                case "Asf.Automation":
                    return AsfAutomation.Instance;
                case "AsfExampleProjectSelection.Automation":
                    return AsfExampleProjectAutomation.Instance;
                case "AsfExampleProjectSearch.Automation":
                    return AsfExampleProjectSearchAutomation.Instance;
                default:
                    return base.GetAutomationObject(name);
            }
        }

        /// <summary>
        /// This function is the callback used to initialize the package.
        /// We perform the inititialization of the package for the first time here.
        /// </summary>
        protected override void Initialize()
        {
            // Make sure the common assembly is loaded
            if (new TreeViewHelper() == null)
            {
                // Creating a TreeViewHelper forces the common assembly to load; a constructor
                // never returns null, so this throw is reached only if construction itself fails.
                throw new Exception("Loading Asf Common TreeViewHelper failed");
            }

            // Trace out put
            var info = string.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", ToString());
            Trace.WriteLine(info);

            // The base call must run before any GetService or GetDialogPage below, because the
            // package's service provider is only sited and usable after it; moving the trackers or
            // service lookups above it would return null services.
            base.Initialize();

            DocumentTracker.Instance.Initialize();
            AsfFileTracker.Instance.Initialize(this);
            projectMigrationSolutionListener = new AsfProjectMigrationSolutionListener(this);
            projectMigrationSolutionListener.Init();

            // Lets add the ASf command manager
            menuCommandService = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // _statusReporter is static and assigned here, so the static RegisterProviders below
            // can report through it; it must be set before RegisterProviders runs or its failures
            // are silently dropped.
            _statusReporter = GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

            // When no menu command service is available, commands are not added, the project
            // utilities get no service provider and _dte stays null, but providers and options
            // still load below.
            if (menuCommandService != null)
            {
                // Set the Service Provider so that Project Utilities can use
                // the Registry Access Method to get Extension Path
                ProjectUtilities.SetServiceProvider(this);

                SetOleMenuCommands();

                try
                {
                    // A failure to obtain DTE is reported only as a warning and does not stop
                    // initialization; _dte stays null afterwards.
                    _dte = (EnvDTE.DTE)GetGlobalService(typeof(EnvDTE.DTE));
                }
                catch (Exception dteException)
                {
                    if (_statusReporter != null)
                    {
                        _statusReporter.ReportStatus(
                            new Status(ProgramInitializationFailedCode,
                                       StatusSeverity.Warning,
                                       "Could not initialize the Status changer for the menu item",
                                       (dteException.InnerException)));
                    }
                }
            }

            // These steps run in order: the provider registration sets the current provider id
            // before options are written into AppBuilderContext. Each step catches its own
            // exceptions, so one failing does not stop the next.
            RegisterProviders();
            LoadSoftwareFrameworkOptions();
            UpdateNewExampleProjectDialogPage();
            UpdateNewExampleProjectSettingPage();
        }

        /// <summary>
        /// This function is responsible to set the OLE menu commands.
        /// </summary>
        private void SetOleMenuCommands()
        {
            // Set the Command Manager Object
            asfCommandManager = new ASFCommandManager(menuCommandService, this);

            // Every command the command table defines is added with no callback and no query
            // status handler, so the command manager decides how each id is handled.
            foreach (var commandId in new[]
            {
                PkgCmdIDList.cmdidCreateExampleProject, PkgCmdIDList.cmdidCompareSoftwareFrameworkFileFromItem,
                PkgCmdIDList.cmdidRevertToSoftwareFrameworkFileFromItem, PkgCmdIDList.cmdidRevertToSoftwareFrameworkFileFromFolder,
                PkgCmdIDList.cmdidViewExampleProjectOnlineHelp, PkgCmdIDList.cmdidViewExampleProjectOfflineHelp,
                PkgCmdIDList.cmdReloadAsfDistributions, PkgCmdIDList.cmdCheckForXdkUpdates, PkgCmdIDList.cmdReloadAsfProject,
                PkgCmdIDList.cmdValidateAsfDistributions, PkgCmdIDList.cmdInvokeAddFileToCustomDistribution
            })
            {
                asfCommandManager.AddCommand(new ASFCommand(GuidList.guidAsfCmdSet, commandId, null, null));
            }
        }

        /// <summary>
        /// This method appropriately registers the various providers involved in the
        /// AppBuilder i.e. the AppBuilder provider, the Logger etc.
        /// </summary>
        private static void RegisterProviders()
        {
            // Configure the application builder utility implementation to be used
            // Configure the logger
            try
            {
                // The logger is registered under the id "default"; a failure here is reported but
                // the provider registration below still runs.
                AppBuilderLoggerRegistrar.RegisterLogger("default", new StatusReportLogger());
            }
            catch (Exception exception)
            {
                if (_statusReporter != null)
                {
                    var messageFormat = Resources.FailedToRegisterLogger;
                    var message = String.Format(messageFormat, exception.Message);
                    _statusReporter.ReportStatus(
                        new Status(ProgramInitializationFailedCode,
                                   StatusSeverity.Error,
                                   message,
                                   (exception.InnerException)));
                }
            }

            // Configure app builder provider
            try
            {
                AppBuilderProviderRegistrar.RegisterProvider(new AvrStudioAppBuilderProvider());
                // The current provider id is set from the enum name, so it must match the id the
                // provider registered just above uses, or lookups by the current id will not find
                // it.
                AppBuilderContext.CurrentProviderId = AppBuilderProviderType.AvrStudio5.ToString();
            }
            catch (Exception exception)
            {
                if (_statusReporter != null)
                {
                    var messageFormat = Resources.FailedToRegisterAVRStudioAppBuilderProvider;
                    var message = String.Format(messageFormat, exception.Message);
                    _statusReporter.ReportStatus(
                        new Status(ProgramInitializationFailedCode,
                                   StatusSeverity.Error,
                                   message,
                                   (exception.InnerException)));
                }
            }
        }

        /// <summary>
        /// This function loads the file compare operation options and the default
        /// module removal behavior.
        /// </summary>
        private void LoadSoftwareFrameworkOptions()
        {
            try
            {
                // A missing File Compare page is turned into an exception so the catch below
                // reports it; in that case the module removal defaults after this block are also
                // skipped.
                if (GetDialogPage(typeof(OptionsPage.FileCompareOptionsPage))
                    is OptionsPage.FileCompareOptionsPage fileCompareOptionsPage)
                {
                    AppBuilderContext.SetPropertyValue("FileCompareAppPath", fileCompareOptionsPage.FileCompareApplicationPath);
                    AppBuilderContext.SetPropertyValue("FileCompareAppCommandLine", fileCompareOptionsPage.FileCompareCommandLineArgs);
                }
                else
                {
                    throw new Exception(Resources.CouldNotObtainReferenceToFileCompareOptionsPage);
                }

                // update the default module removal behavior
                AppBuilderContext.SetPropertyValue(AppBuilderContextPropertyNames.DisplayModuleRemovalConfirmationDialog, true);
                // These defaults are written at every package load, so removing a module asks for
                // confirmation and leaves lower-level modules in place whatever was set earlier in
                // the context.
                AppBuilderContext.SetPropertyValue(AppBuilderContextPropertyNames.RemoveLowLevelModulesWhenHighLevelModulesAreRemoved, false);
            }
            catch (Exception exception)
            {
                if (_statusReporter != null)
                {
                    var messageFormat = Resources.FailedToLoadSoftwareFrameworkConfigFromOptionsPage;
                    var message = String.Format(messageFormat, exception.Message);
                    _statusReporter.ReportStatus(
                        new Status(ProgramInitializationFailedCode,
                                   StatusSeverity.Error,
                                   message, exception.InnerException));
                }
            }
        }

        /// <summary>
        /// Updates the example project settings context from the new example project options page.
        /// </summary>
        private void UpdateNewExampleProjectDialogPage()
        {
            try
            {
                // Any failure while reading this page is swallowed without a report, so a broken
                // page leaves the example project settings context as it was.
                if (GetDialogPage(typeof(OptionsPage.NewExampleProjectOptionsPage)) is OptionsPage.NewExampleProjectOptionsPage optionPage)
                {
                    var settingsSaver = new OptionsPage.ExampleProjectSettingsSaver(optionPage);
                    settingsSaver.UpdateExampleProjectSettingsContext();
                }
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Loads the saved control settings from the General options page into the project
        /// settings; failures are ignored like the previous method.
        /// </summary>
        private void UpdateNewExampleProjectSettingPage()
        {
            try
            {
                if (GetDialogPage(typeof(OptionsPage.ControlOptionsPage)) is OptionsPage.ControlOptionsPage optionPage)
                {
                    var settingsSaver = new OptionsPage.ControlOptionSettingsSaver(optionPage);
                    settingsSaver.LoadProjectSettings();
                }
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// This variable manages the menu commands to the IDE.
        /// </summary>
        private ASFCommandManager asfCommandManager;

        /// <summary>
        /// This variable is used to interact IDE services.
        /// </summary>
        private OleMenuCommandService menuCommandService;

        /// <summary>
        /// This variable is used to interact with the IDE at a high level.
        /// </summary>
        private EnvDTE.DTE _dte;

        private AsfProjectMigrationSolutionListener projectMigrationSolutionListener;

        /// <summary>
        /// This variable is used to report the status.
        /// </summary>
        private static IStatusReportService _statusReporter;
    }
}
