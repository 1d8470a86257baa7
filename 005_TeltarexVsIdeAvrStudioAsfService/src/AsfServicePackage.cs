namespace Teltarex.VsIde.AvrStudio.Asf.Service
{
    using Microsoft.VisualStudio.Shell;
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel.Design;
    using System.Threading.Tasks;
    using System.Diagnostics;
    using System.Globalization;
    using Microsoft.VisualStudio.Shell.Interop;
    using Teltarex.Studio.Services;
    using Teltarex.VsIde.AvrStudio.Asf.Service.Automation;
    using Task = System.Threading.Tasks.Task;
    using Microsoft.VisualStudio.ExtensionManager;
    using global::Asf.Service.Interface.Events;

    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell.  These attributes tell the pkgdef
    /// creation utility what data to put into .pkgdef file.
    ///
    /// To get loaded into VS, the package must be referred by &lt;Asset Type="Microsoft.VisualStudio.VsPackage" ...&gt; in .vsixmanifest file.
    /// </summary>
    // This attribute tells the PkgDef creation utility (CreatePkgDef.exe) that this class is
    // a package.
    [PackageRegistration(UseManagedResourcesOnly = true)]
    // This attribute is used to register the information needed to show this package
    // in the Help/About dialog of Visual Studio.
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
    [Guid("f837099c-a17e-402e-86bc-abc714b7dbaa")]
    // The following line registers the automation object for this package.
    [ProvideAutomationObject(AsfServiceAutomation.Name)]
    // The following line registers the service provided by this package.
    [ProvideService(typeof(SAsfService))]
    [ProvideService(typeof(SModuleEventService))]
    // The following line makes sure the package is loaded automatically when a solution exists.
    [ProvideAutoLoad(UIContextGuids80.SolutionExists)]
    public sealed class AsfServicePackage : Package
    {
        /// <summary>
        /// Services are registered with promotion to the shell, and created lazily on first request
        /// through the callback.
        /// </summary>
        public AsfServicePackage()
        {
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
            IServiceContainer serviceContainer = this;
            ServiceCreatorCallback callback = this.CreateService;

            serviceContainer.AddService(typeof(SAsfService), callback, true);
            serviceContainer.AddService(typeof(SModuleEventService), callback, true);
        }


        private object CreateService(IServiceContainer container, Type serviceType)
        {
            // Only requests from this package's own container are served; any other yields null.
            if (container != this)
            {
                Trace.WriteLine("ServicesPackage.CreateService called from an unexpected service container.");
                return null;
            }

            if (typeof(SAsfService) == serviceType)
            {
                // A new instance is created per request; with promotion the container keeps the
                // first one it gets.
                return new AsfService(this);
            }

            if (typeof(SModuleEventService) == serviceType)
            {
                return new ModuleEventService();
            }

            Trace.WriteLine("ServicesPackage.CreateService called for an unknown service type.");
            return null;
        }
        /// <summary>
        /// Content discovery starts on a background task so loading the package does not block the
        /// shell.
        /// </summary>
        protected override void Initialize()
        {
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));
            base.Initialize();

            AsfContentDiscoverer asfSync = new AsfContentDiscoverer((IVsExtensionManager)GetService(typeof(SVsExtensionManager)));
            // The task is not awaited and its faults are not observed here.
            Task.Factory.StartNew(asfSync.Discover);
        }

        /// <summary>
        /// Override base class function to get support for automation object.
        /// </summary>
        /// <param name="name">name of the automation object to retireve</param>
        /// <returns> return the automation object</returns>
        protected override object GetAutomationObject(string name)
        {
            // Only the exact name returns the singleton; other names fall through to the base
            // lookup.
            if (name == AsfServiceAutomation.Name)
            {
                // Return the automation object instance
                return AsfServiceAutomation.Instance;
            }
            return base.GetAutomationObject(name);
        }

        /// <summary>
        /// Starts the discovery of the installed content in the background.
        /// </summary>
        private void StartContentDiscovery()
        {
            AsfContentDiscoverer asfSync = new AsfContentDiscoverer((IVsExtensionManager)GetService(typeof (SVsExtensionManager)));
            Task.Factory.StartNew(asfSync.Discover);
        }
    }
}
