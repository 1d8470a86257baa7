using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Teltarex.Studio.Services;
using Asf.Service.Interface;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorer;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleEventListener;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View;
using EnvDTE;
using Task = System.Threading.Tasks.Task;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using EnvDTEProjectExtensions = Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities.EnvDTEProjectExtensions;
using Teltarex.VsIde.AvrStudio.Asf.Common.AppBuilder;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator
{
    using Project = EnvDTE.Project;
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	///
	/// The minimum requirement for a class to be considered a valid package for Visual Studio
	/// is to implement the IVsPackage interface and register itself with the shell.
	/// This package uses the helper classes defined inside the Managed Package Framework (MPF)
	/// to do it: it derives from the Package class that provides the implementation of the
	/// IVsPackage interface and uses the registration attributes defined in the framework to
	/// register itself and its components with the shell.
	/// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true)]
	[InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
	[ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideToolWindow(typeof(AsfExplorerToolWindow), Style = VsDockStyle.Tabbed, Orientation = ToolWindowOrientation.Right, Transient = false, Window = "3AE79031-E1BC-11D0-8F78-00A0C9110057")]
	[ProvideToolWindow(typeof(AsfModuleExplorerToolWindow), Style = VsDockStyle.MDI)]
	[Guid("7befd488-7989-4f23-bf53-e8ca5f74b54a")]
	[ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}")]
	[ProvideToolWindowVisibility(typeof(AsfModuleExplorerToolWindow), "{D0E4DEEC-1B53-4cda-8559-D454583AD23B}")]
    [ProvideAutomationObject("AsfExplorer.Automation")]
    [ProvideAutomationObject("AsfModuleExplorer.Automation")]
	public sealed class AsfExplorerPackage : Package
	{
		private static ModuleEventListener.ModuleEventListener _moduleEventListener;
		public AsfExplorerPackage()
		{
		}

		public static event EventHandler AsfExplorerMenuCallBack;
		public static event EventHandler AsfExplorerBeforeQueryStatusMenuCallBack;

		public static ModuleEventListener.ModuleEventListener ModuleEventListener
		{
			get
			{
				return _moduleEventListener;
			}
		}

		#region Package Members

		/// <summary>
		/// Initialization of the package; this method is called right after the package is sited, so this is the place
		/// where you can put all the initialization code that rely on services provided by VisualStudio.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			_moduleEventListener = new ModuleEventListener.ModuleEventListener();

			// Add our command handlers for menu (commands must exist in the .vsct file)
			AsfExplorerCommandManager commandManager =
				new AsfExplorerCommandManager();
			OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
			if (null != mcs)
			{
				// Create the command for the tool window
				CommandID toolwndCommandID = new CommandID(GuidList.guidAsfExplorerCmdSet,
					(int)AsfExplorerCommandId.OpenMessageWindow);
				MenuCommand menuToolWin = new MenuCommand(ShowToolWindow, toolwndCommandID);
				mcs.AddCommand(menuToolWin);

				CommandID toolwndCommandIDAsfData = new CommandID(GuidList.guidAsfExplorerCmdSet,
					(int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindow);
				OleMenuCommand menuItemToolWin =
					new OleMenuCommand(ShowToolWindow, toolwndCommandIDAsfData);
				menuItemToolWin.BeforeQueryStatus += commandManager.OnMenuItemBeforeQueryStatus;
				mcs.AddCommand(menuItemToolWin);

				CommandID toolwndCommandIDMzApp = new CommandID(GuidList.guidAsfExplorerCmdSet,
					(int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindowFromMzz);
				MenuCommand menuToolWinMzApp = new MenuCommand(ShowToolWindow, toolwndCommandIDMzApp);
				mcs.AddCommand(menuToolWinMzApp);

				CommandID toolwndCommandIDOpenAsfModuleExplorerToolWindowQbClick = 
                    new CommandID(GuidList.guidAsfExplorerCmdSet,
					(int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindowFromQbClick);
				OleMenuCommand menuItemToolWinOpenAsfModuleExplorerToolWindowQbClick =
					new OleMenuCommand(ShowToolWindow, toolwndCommandIDOpenAsfModuleExplorerToolWindowQbClick);
				menuItemToolWinOpenAsfModuleExplorerToolWindowQbClick.BeforeQueryStatus +=
					commandManager.OnMenuItemBeforeQueryStatus;
				mcs.AddCommand(menuItemToolWinOpenAsfModuleExplorerToolWindowQbClick);

                CommandID generateAsfDataTableCommandID = new CommandID(GuidList.guidAsfExplorerCmdSet,
                    (int)AsfExplorerCommandId.GenerateAsfModuleData);
                OleMenuCommand generateAsfDataTableMenuCommand =
                    new OleMenuCommand(MenuItemCallback, generateAsfDataTableCommandID);
                generateAsfDataTableMenuCommand.BeforeQueryStatus += MenuItemBeforeQueryStatus;
                mcs.AddCommand(generateAsfDataTableMenuCommand);

				CommandID upgradeAsfModuleProjectCommandID = new CommandID(GuidList.guidAsfExplorerCmdSet,
					(int)AsfExplorerCommandId.UpgradeAsfModuleProject);
				OleMenuCommand upgradeAsfModuleProjectMenuCommand =
					new OleMenuCommand(MenuItemCallback, upgradeAsfModuleProjectCommandID);
                upgradeAsfModuleProjectMenuCommand.BeforeQueryStatus += MenuItemBeforeQueryStatus;
                mcs.AddCommand(upgradeAsfModuleProjectMenuCommand);

                CommandID syncAsfCommandID = new CommandID(GuidList.guidAsfExplorerCmdSet,
                    (int)AsfExplorerCommandId.SyncAsfContentInProject);
                OleMenuCommand syncAsfMenuCommand =
                    new OleMenuCommand(MenuItemCallback, syncAsfCommandID);
                syncAsfMenuCommand.BeforeQueryStatus += MenuItemBeforeQueryStatus;
                mcs.AddCommand(syncAsfMenuCommand);

				CommandID UseAppBuilderForProjectCommandID = new CommandID(GuidList.guidAsfExplorerCmdSet,
					(int)AsfExplorerCommandId.UseAppBuilderForProject);
				OleMenuCommand UseAppBuilderForProjectCommand =
					new OleMenuCommand(MenuItemCallback, UseAppBuilderForProjectCommandID);
                UseAppBuilderForProjectCommand.BeforeQueryStatus += MenuItemBeforeQueryStatus;
                mcs.AddCommand(UseAppBuilderForProjectCommand);

                CommandID SetMinVersionForAsfCommandID = new CommandID(GuidList.guidAsfExplorerCmdSet,
                    (int)AsfExplorerCommandId.SetMinVersionForAsf);
                OleMenuCommand SetMinVersionForAsfCommand =
                    new OleMenuCommand(MenuItemCallback, SetMinVersionForAsfCommandID);
                SetMinVersionForAsfCommand.BeforeQueryStatus += MenuItemBeforeQueryStatus;
                mcs.AddCommand(SetMinVersionForAsfCommand);

                CommandID InitiateAsfWizardCommandID = new CommandID(GuidList.guidAsfExplorerCmdSet,
                    (int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindowFromInitiateAsfWizard);
                OleMenuCommand InitiateAsfWizardCommand =
                    new OleMenuCommand(ShowToolWindow, InitiateAsfWizardCommandID);
                InitiateAsfWizardCommand.BeforeQueryStatus += commandManager.OnMenuItemBeforeQueryStatus;
                mcs.AddCommand(InitiateAsfWizardCommand);

				CommandID asfExplorerCommandID = new CommandID(GuidList.guidAsfExplorerCmdSet,
					(int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindowfromMainMenuAsfWizard);
				OleMenuCommand asfExplorerOleCommand = new OleMenuCommand(ShowToolWindow, asfExplorerCommandID);
				asfExplorerOleCommand.BeforeQueryStatus += commandManager.OnMenuItemBeforeQueryStatus;
				mcs.AddCommand(asfExplorerOleCommand);

				CommandID asfModuleExplorerAppCommandID = new CommandID(GuidList.guidAsfExplorerCmdSet,
					(int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindowfromMainMenuAsfWizardApp);
				OleMenuCommand asfExplorerAppOleCommand = new OleMenuCommand(ShowToolWindow, asfModuleExplorerAppCommandID);
				asfExplorerAppOleCommand.BeforeQueryStatus += commandManager.OnMenuItemBeforeQueryStatus;
				mcs.AddCommand(asfExplorerAppOleCommand);

				CommandID addBoardMenuCommand = new CommandID(GuidList.guidAsfExplorerCmdSet,
					(int)AsfExplorerCommandId.OpenAddBoardWindowfromMainMenuAsfWizard);
				OleMenuCommand addBoardMenu = new OleMenuCommand(ShowToolWindow, addBoardMenuCommand);
				addBoardMenu.BeforeQueryStatus += commandManager.OnMenuItemBeforeQueryStatus;
				mcs.AddCommand(addBoardMenu);

                CommandID ChangeMinVersionForAsfCommandID = new CommandID(GuidList.guidAsfExplorerCmdSet,
                    (int)AsfExplorerCommandId.ChangeMinVersionForAsf);
                OleMenuCommand ChangeMinVersionForAsfCommand =
                    new OleMenuCommand(ShowToolWindow, ChangeMinVersionForAsfCommandID);
                ChangeMinVersionForAsfCommand.BeforeQueryStatus += commandManager.OnMenuItemBeforeQueryStatus;
                mcs.AddCommand(ChangeMinVersionForAsfCommand);
			}
		}

		protected override object GetAutomationObject(string name)
		{
			switch (name)
			{
				case "AsfExplorer.Automation":
					return AsfExplorerAutomation.Instance;
                case "AsfModuleExplorer.Automation":
                    return AsfModuleExplorerAutomation.Instance;
                default:
					return base.GetAutomationObject(name);
			}
		}
	
		private void ShowToolWindow(object sender, EventArgs e)
		{
			try
			{
				// Get the instance number 0 of this tool window. This window is single instance so this instance
				// is actually the only one.
				ToolWindowPane window = null;
				MenuCommand menuCmd = sender as MenuCommand;
				if (menuCmd != null && menuCmd.CommandID.Guid == GuidList.guidAsfExplorerCmdSet)
				{
					int cmd = menuCmd.CommandID.ID;
					switch (cmd)
					{
						case (int)AsfExplorerCommandId.OpenMessageWindow :
							window = FindToolWindow(typeof (AsfExplorerToolWindow), 0, true);
							break;
						case (int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindowFromMzz :
                            window = FindToolWindow(typeof(AsfExplorerToolWindow), 0, true);
							break;
						case (int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindow :
							window = FindToolWindow(typeof(AsfModuleExplorerToolWindow), 0, true);
							Project project = ProjectUtilities.GetFirstASFProject();
							if (project != null)
							{
								ShowCurrentProject(project);
							}
							break;
						case (int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindowFromInitiateAsfWizard :
							window = FindToolWindow(typeof(AsfModuleExplorerToolWindow), 0, true);
							break;
						case (int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindowfromMainMenuAsfWizard:
							window = FindToolWindow(typeof(AsfModuleExplorerToolWindow), 0, true);
							string projectName = ProjectUtilities.GetFirstSelectedProject().Name;
							if (ModuleExplorerControl.Instance.AsfModuleExplorerViewModel.UiSelectedProject == null)
							{
								ModuleExplorerControl.Instance.AsfModuleExplorerViewModel.UiSelectedProject = projectName;
								ModuleExplorerControl.Instance.SetSelectedTab("Modules");
							}
							else if(!projectName.Equals(ModuleExplorerControl.Instance.AsfModuleExplorerViewModel.UiSelectedProject, StringComparison.InvariantCultureIgnoreCase))
							{
								ModuleExplorerControl.Instance.AsfModuleExplorerViewModel.UiSelectedProject = projectName;
							}
							break;
						case (int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindowfromMainMenuAsfWizardApp:
							window = FindToolWindow(typeof(AsfModuleExplorerToolWindow), 0, true);
							break;
						case (int)AsfExplorerCommandId.SyncAsfContentInProject:
							window = FindToolWindow(typeof(AsfModuleExplorerToolWindow), 0, true);
							break;
						case (int)AsfExplorerCommandId.OpenAsfModuleExplorerToolWindowFromQbClick:
							window = FindToolWindow(typeof(AsfModuleExplorerToolWindow), 0, true);
							if (ModuleExplorerControl.Instance.AsfModuleExplorerViewModel.UiSelectedProject == null)
							{
								ModuleExplorerControl.Instance.AsfModuleExplorerViewModel.UiSelectedProject = ProjectUtilities.GetFirstSelectedProject().Name;
								ModuleExplorerControl.Instance.SetSelectedTab("Modules");
							}
							break;
						case (int) AsfExplorerCommandId.OpenAddBoardWindowfromMainMenuAsfWizard:
						case (int) AsfExplorerCommandId.ChangeMinVersionForAsf:
							AddBoard();
							return;
						
					}
				}
				if (null == window || null == window.Frame)
				{
					throw new NotSupportedException(Resources.CanNotCreateWindow);
				}
				IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
				ErrorHandler.ThrowOnFailure(windowFrame.Show());
			}
			catch (Exception exception)
			{
				#if DEBUG
				MessageBox.Show("From Toolwindow show " + exception.Message);
				#endif
			}
		}

		private static void AddBoard()
		{
            IAsfServiceEx asfService = (IAsfServiceEx)GetGlobalService(typeof(SAsfService));
			if (asfService != null)
			{
				Project dteProject = ProjectUtilities.GetFirstSelectedProject();
				if (dteProject != null)
				{
					if (!asfService.ProjectDeviceHasBoards(dteProject))
					{
						MessageBox.Show( string.Format("The installed ASF version does not contain any boards supporting for the device {0} used in the project {1}.", EnvDTEProjectExtensions.GetDeviceName(dteProject).ToUpper(), dteProject.Name), "Board Info", MessageBoxButton.OK, MessageBoxImage.Information);
						return;
					}
				}
#pragma warning disable 0618
				asfService.ShowBoardWizard();   
#pragma warning restore
			}
		}
		#endregion

		private static void MenuItemCallback(object sender, EventArgs e)
		{
			MenuCommand menuCmd = sender as MenuCommand;
			if (menuCmd != null && menuCmd.CommandID.Guid == GuidList.guidAsfExplorerCmdSet)
			{
				AsfExplorerMenuCallBack?.Invoke(sender, e);
			}
		}

		private static void MenuItemBeforeQueryStatus(object sender, EventArgs e)
		{
			var menuCmd = sender as OleMenuCommand;
			if (menuCmd != null && menuCmd.CommandID.Guid == GuidList.guidAsfExplorerCmdSet)
			{
				AsfExplorerBeforeQueryStatusMenuCallBack?.Invoke(sender, e);
			}
		}

		private static void ShowCurrentProject(Project Project)
		{
			string progLangStr;
			if (!ProjectUtilities.IsDebuggingMode() && !ProjectUtilities.IsBuildInProgress() &&
			    ProjectUtilities.HasProgrammingLanguage(Project, out progLangStr) &&
			    AppBuilderCompatibility.IsDeviceSupportedByAsf(Project))
			{
				if (ModuleExplorerControl.Instance.AsfModuleExplorerViewModel.UiSelectedProject == null)
				{
					ModuleExplorerControl.Instance.AsfModuleExplorerViewModel.UiSelectedProject = Project.Name;
					ModuleExplorerControl.Instance.SetSelectedTab("Modules");
				}
			}
		}
	}
}
