namespace Teltarex.FDK
{
    using EnvDTE;
    using OptionsPage;
    using System;
    using System.Diagnostics;
    using System.IO;
    using Fdk.Common;
    using Fdk.Common.FdkManifest;
    using Fdk.DataProvider.DataModel;
    using Fdk.VsixGenerator;
    using Microsoft.VisualStudio.Shell;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using Fdk.Ui.Automation;
    using System.ComponentModel.Design;
    /// <summary>
    /// This is the class that implements the package exposed by this
    /// assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for
    /// Visual Studio is to implement the IVsPackage interface and register
    /// itself with the shell. This package uses the helper classes defined
    /// inside the Managed Package Framework (MPF) to do it: it derives from
    /// the Package class that provides the implementation of the IVsPackage
    /// interface and uses the registration attributes defined in the framework
    /// to register itself and its components with the shell. These attributes
    /// tell the shell where to find the resources.
    /// This source code is intended to be reusable in other projects or packages.
    /// </summary>
    ///
    // The resources for the package should be loaded from the managed resources instead of the unmanaged .dll ones.
    [PackageRegistration(UseManagedResourcesOnly = true)]

    // Set the pakage to show in the 'Help about' menu entry
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]

    // Declare that we can add command bar to .ctmenu file
    [ProvideMenuResource("Menus.ctmenu", 1)]

    // Register command pages with VS
    [ProvideOptionPageAttribute(typeof(XdkSettingsOptionsPage), "Teltarex Software Framework", "XDK Settings", 0, 0, true)]
    [ProvideOptionPageAttribute(typeof(NewFdkProjectOptionsPage), "Teltarex Software Framework", "New FDK Project", 0, 0, true)]
    [Guid(GuidList.guidFDKPkgString)]
    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}")]
    [ProvideAutomationObject("Fdk.Automation")]
    public sealed class FDKPackage : Package
    {
        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not
        /// require any Visual Studio service because at this point the package object
        /// is created but not sited yet inside Visual Studio environment. The place
        /// to do all the other initialization is the Initialize method.
        /// </summary>
        public FDKPackage()
        {
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
        }

        #region Package Members

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));
            base.Initialize();

            // Add our command handlers for menu (commands must exist in the .vsct file)
            FdkCommandManager fdkManager = new FdkCommandManager(this);
            if (GetService(typeof(IMenuCommandService)) is OleMenuCommandService mcs)
            {
                ProjectUtilities.SetServiceProvider(this);
                // Create the command for the new FDK / ASF common Project / item context menu's
                CommandID menuCommandIdNewFdkAsfItem = new CommandID(GuidList.guidFDKCmdSet, (int)PkgCmdIDList.cmdidFdkAsfExample);
                MenuCommand menuItemNewFdkAsfItem = new MenuCommand(fdkManager.NewFdkProjectMenuItemCallback, menuCommandIdNewFdkAsfItem);
                mcs.AddCommand(menuItemNewFdkAsfItem);

                // Create the command for the new FDK / ASF Module Project / item context menu's
                CommandID menuCommandIdNewFdkAsfModuleItem = new CommandID(GuidList.guidFDKCmdSet, (int)PkgCmdIDList.cmdidFdkAsfModule);
                MenuCommand menuItemNewFdkAsfModuleItem = new MenuCommand(fdkManager.NewFdkProjectMenuItemCallback, menuCommandIdNewFdkAsfModuleItem);
                mcs.AddCommand(menuItemNewFdkAsfModuleItem);

                // Create the command for the new FDK/Non-ASF Project / item context menu's
                CommandID menuCommandIdNewFdkThirdPartyAsfItem = new CommandID(GuidList.guidFDKCmdSet, (int)PkgCmdIDList.cmdidFdkThirdPartyAsfExample);
                MenuCommand menuItemNewFdkThirdPartyAsfItem = new MenuCommand(fdkManager.NewFdkProjectMenuItemCallback, menuCommandIdNewFdkThirdPartyAsfItem);
                mcs.AddCommand(menuItemNewFdkThirdPartyAsfItem);

                // Create the command for the new FDK / Non-ASF Module Project / item context menu's
                var menuCommandIdNewFdkThirdPartyAsfModuleItem = new CommandID(GuidList.guidFDKCmdSet, (int)PkgCmdIDList.cmdidFdkThirdPartyAsfModule);
                var menuItemNewFdkThirdPartyAsfModuleItem = new MenuCommand(fdkManager.NewFdkProjectMenuItemCallback, menuCommandIdNewFdkThirdPartyAsfModuleItem);
                mcs.AddCommand(menuItemNewFdkThirdPartyAsfModuleItem);


                // Create the command for InvokeValidatePackageFromProjectNode
                CommandID menuCommandId = new CommandID(GuidList.guidAsfMenuGroupCmdSet, (int)PkgCmdIDList.cmdInvokeValidatePackageFromProjectNode);
                OleMenuCommand menuItem = new OleMenuCommand(fdkManager.ProjectNodeMenuItemCallback, menuCommandId);
                menuItem.BeforeQueryStatus += new EventHandler(fdkManager.OnMenuItemBeforeQueryStatus);
                mcs.AddCommand(menuItem);

                //Create the command for InvokeGenerateVsixFromProjectNode
                CommandID invokeGenerateVsixFromProjectNode = new CommandID(GuidList.guidAsfMenuGroupCmdSet, (int)PkgCmdIDList.cmdInvokeGenerateVsixFromProjectNode);
                OleMenuCommand projectInvokeGenerateVsixCommand = new OleMenuCommand(fdkManager.ProjectNodeMenuItemCallback, invokeGenerateVsixFromProjectNode);
                projectInvokeGenerateVsixCommand.BeforeQueryStatus += new EventHandler(fdkManager.OnMenuItemBeforeQueryStatus);
                mcs.AddCommand(projectInvokeGenerateVsixCommand);

                //Create the command for InvokeGenerateVsixFromSolutionNode
                CommandID invokeGenerateVsixFromSolutionNode = new CommandID(GuidList.guidAsfMenuGroupCmdSet, (int)PkgCmdIDList.cmdidInvokeGenerateExtensionFromSolutionNode);
                OleMenuCommand solutionInvokeGenerateVsixCommand = new OleMenuCommand(fdkManager.SolutionNodeMenuItemCallback, invokeGenerateVsixFromSolutionNode);
                solutionInvokeGenerateVsixCommand.BeforeQueryStatus += new EventHandler(fdkManager.OnMenuItemBeforeQueryStatus);
                mcs.AddCommand(solutionInvokeGenerateVsixCommand);

                //Create the event listener to FDK Events.
                new EventListener();
                UpdateNewExampleProjectDialogPage();
                UpdateXdkDialogPage();
            }
        }

        protected override object GetAutomationObject(string name)
        {
            if (name == "Fdk.Automation")
            {
                return FdkAutomation.Instance;
            }
            return base.GetAutomationObject(name);
        }

        /// <summary>
        /// Updates new FDK Example project dialog page for loading already stored data.
        /// </summary>
        private void UpdateNewExampleProjectDialogPage()
        {
            try
            {
                //Create instance of the dialog page in order to get all the dialog pages created
                var newFdkProjectDialogPageInstance = this.GetDialogPage(typeof(NewFdkProjectOptionsPage));
                if ((newFdkProjectDialogPageInstance) is NewFdkProjectOptionsPage fdkPageDialogPage)
                {
                    FdkProjectSettingsSaver fdkProjectSettingsSaver = new FdkProjectSettingsSaver(fdkPageDialogPage);
                    fdkProjectSettingsSaver.LoadProjectLocation();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Fills a new example project's model: id, name, short name and organisation from the FDK
        /// manifest defaults, and asf.xml in the project's own folder under the base folder.
        /// </summary>
        internal static void FillNewExampleProjectModel(AsfExampleProjectContributor fdkProject)
        {
            var manifestDefaults = new FdkManifestInfo();
            fdkProject.UniqueId = manifestDefaults.Id;
            fdkProject.Name = manifestDefaults.Name;
            fdkProject.ShortName = manifestDefaults.ShortName;
            fdkProject.Org = manifestDefaults.Org;
            fdkProject.AsfXmlPath = Path.Combine(fdkProject.ProjectPath, fdkProject.ProjectName);
        }

        /// <summary>
        /// Updates xdk page for loading already stored data.
        /// </summary>
        private void UpdateXdkDialogPage()
        {
            try
            {
                //Create instance of the dialog page in order to get all the dialog pages created
                var xdkSettingsDialogPageInstance = this.GetDialogPage(typeof(XdkSettingsOptionsPage));
                if ((xdkSettingsDialogPageInstance) is XdkSettingsOptionsPage xdkPageDialogPage)
                {
                    XdkSettingsSaver xdkSettingsSaver = new XdkSettingsSaver(xdkPageDialogPage);
                    xdkSettingsSaver.LoadXdkSettings();
                }
            }
            catch (Exception) { }
        }

        #endregion
    }
}
