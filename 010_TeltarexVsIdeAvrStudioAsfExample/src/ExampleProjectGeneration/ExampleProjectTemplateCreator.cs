/*
 * Creates a new AVR GCC project from an ASF example template through the Visual Studio automation
 * model, or applies a template's actions to an existing project. The constructor fixes all inputs
 * from ExampleProjectParams. Each public run first resolves DTE, then builds an
 * ExampleProjectActionBuilder for the template and stores it together with the target Project.
 * Later private steps read those two properties. Creation follows a fixed order: create the
 * project, save it, execute the actions and update the framework config on the main thread, save
 * again, then open the main file, refresh items and raise the created event. Failures are caught
 * and reported through the status service rather than rethrown.
 */
using Asf.Service.Interface;
using Teltarex.Studio.Services;
using Teltarex.Studio.Utilities.Shell;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.ManageActions;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Utils;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Project;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;
using System.IO;
using ProjectData =
	Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
	public class ExampleProjectTemplateCreator
	{
		#region Fields

		#region Private

		private readonly bool _createInExistingSolution;

		private readonly string _projectName = string.Empty;
		private readonly string _createProjDirectory = string.Empty;
		private readonly string _deviceName = string.Empty;
		private readonly string _solutionName = string.Empty;
		private readonly string _asfVersion = string.Empty;
		private readonly string _distributionId;
		private readonly bool _deleteMainFile;

		#endregion

		#endregion

		#region ctor

		public ExampleProjectTemplateCreator(ExampleProjectParams exampleProjectParams)
		{
			_distributionId = exampleProjectParams.DistributionId;
			_projectName = exampleProjectParams.ProjectName;
			// Normalises the directory to end in exactly one separator. For example, "C:\Work\\"
			// and "C:\Work" both become "C:\Work\".
			_createProjDirectory = exampleProjectParams.ProjectDirectory.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
			_solutionName = exampleProjectParams.SolutionName;
			_deviceName = exampleProjectParams.DeviceName;
			// Any creation type containing "Add" in any casing targets the open solution. "Add to
			// Solution" gives true and "Create New Solution" gives false.
			_createInExistingSolution = exampleProjectParams.SelectedCreationType.IndexOf("Add", StringComparison.InvariantCultureIgnoreCase) != -1;
			_asfVersion = exampleProjectParams.AsfVersion;
			_deleteMainFile = exampleProjectParams.DeleteExistingMainFile;
		}

		#endregion

		#region Properties
		#region Public
		public EnvDTE.Project Project { get; private set; }

		/// <summary>
		/// Looked up again from the distribution manager on every access; the result is not cached.
		/// </summary>
		private AsfDistribution Distribution
		{
			get
			{
				return AsfDistributionManager.Instance.GetVersion(_distributionId, _asfVersion);
			}
		}

		public ExampleProjectActionBuilder ExampleProjectActionBuilder { get; private set; }
		/// <summary>
		/// Filled on first use by GetDteObject and reused after that.
		/// </summary>
		private DTE _dte;

		#endregion

		#endregion

		#region Methods

		#region Public

		public void CreateExampleProject(string exampleProjectId, out string exceptionTrace)
		{
			exceptionTrace = string.Empty;
			try
			{
				GetDteObject();
				// When dependencies are missing, the method returns without a status report or
				// trace, and Project stays unset.
				if (!ExampleProjectUtils.AreAllDependenciesInstalled(_distributionId, _asfVersion))
				{
					return;
				}

				// Only a new-solution run closes the current solution; adding a project leaves the
				// open solution in place.
				if (!_createInExistingSolution)
				{
					ExampleProjectUtils.CloseExistingSolution();
				}

				ExampleProjectUtils.OpenSolutionExplorer();
				// Late-bound automation object; the device name is set on it before the project is
				// created.
				dynamic csConfig = _dte.GetObject("AvrGcc.AutomationConfiguration");
				csConfig.NewProjectDeviceName = _deviceName;

				// Construct the action set for the project to be created.
				this.ExampleProjectActionBuilder = this.ConstructExampleOrBoardProjectActionBuilder(exampleProjectId);

				// Telling Project creation system not to open any files yet. (main.c will be opened after processing actions).
				SystemState.GlobalComponentActionStates.OpenMainFileWhenAddingComponent = false;

				string projectName;
				try
				{
					// The try/finally returns the global flag to true even when creation throws,
					// so later component additions still open main files.
					projectName = this.CreateNewGccProject();
				}
				finally
				{
					SystemState.GlobalComponentActionStates.OpenMainFileWhenAddingComponent = true;
				}

				// Takes the first selected project, which relies on the newly created project
				// being selected once creation ends.
				this.Project = ProjectUtilities.GetFirstSelectedProject();
				ExampleProjectUtils.SetCustomDistributionIfExists(Distribution, this.Project);
				this.Project.Save();


				// The actions run first because, as noted below, the framework config update and
				// the ASF version depend on the state they leave.
				ExampleProjectUtils.RunActionOnMainThread(this.ExecuteProjectActions);
				ExampleProjectUtils.RunActionOnMainThread(() =>
				{
					ExampleProjectUtils.UpdateFrameWorkConfig(ExampleProjectActionBuilder, Project);

					// asfVersion property is resolved while updating the frame work config. Hence setting the Asf version at this point.
					ExampleProjectUtils.SetAsfVersion(this.Project);
				});

				// The second save keeps the changes made by the actions and the config update.
				this.Project.Save();

				this.PostProjectCreationActions();

				UpdateStatusBarText("Project creation successful.");

				ExampleProjectUtils.AddToProjectMruList(projectName);
			}
			catch (Exception exception)
			{
				// The caller receives both the message and the stack trace, while the status
				// report carries only the message plus the inner exception.
				exceptionTrace = exception.Message + Environment.NewLine + exception.StackTrace;
				UpdateStatusBarText("Project creation failed.");
				ReportStatus(new Status(12000, StatusSeverity.Error, string.Format("Failed to create project '{0}'. {1}", (_projectName ?? string.Empty), exception.Message), exception.InnerException));
			}
		}

		/// <summary>
		/// Applies a template's actions to an existing project instead of creating one. The add
		/// flag is passed through to the action builder. Failures are reported but produce no trace
		/// for the caller.
		/// </summary>
		public void UpdateExampleOrBoardProject(string exampleOrBoardProjectId, EnvDTE.Project project = null, bool add = true)
		{
			try
			{
				GetDteObject();
				ExampleProjectUtils.OpenSolutionExplorer();

				this.ExampleProjectActionBuilder = this.ConstructExampleOrBoardProjectActionBuilder(exampleOrBoardProjectId, add);
				// When no project is passed, the first selected project in the solution becomes
				// the target.
				Project = project ?? ProjectUtilities.GetFirstSelectedProject();
				ExampleProjectUtils.RunActionOnMainThread(this.ExecuteProjectActions);
				ExampleProjectUtils.UpdateExistingFrameWorkConfig(ExampleProjectActionBuilder, Project);

				var projSystem = Project.Object as AvrProjectNode;

				if (projSystem != null)
				{
					var asfProject = new AsfProject(projSystem);

					// asfVersion property is resolved while updating the frame work config. Hence setting the Asf version at this point.
					ExampleProjectUtils.SetAsfVersion(asfProject);

					// When no framework options remain selected, the ASF header is removed from
					// the project.
					if (asfProject.GetProjectFrameworkConfig().SelectedOptions.Count == 0)
					{
						DeleteAsfHeaderFileIfNoModules();
					}
				}

				Project.Save();

				this.PostProjectCreationActions();
			}
			catch (Exception exception)
			{
				ReportStatus(new Status(12000, StatusSeverity.Error, string.Format("Failed to create project '{0}'. {1}", (_projectName ?? string.Empty), exception.Message), exception.InnerException));
			}
		}

		/// <summary>
		/// Only builds the action set and does not touch DTE or any project. It returns null when
		/// no builder could be constructed.
		/// </summary>
		public IEnumerable<IModuleActionInfo> GetExampleProjectTemplateActions(string exampleProjectId, bool add = true)
		{
			var actionBuilder = this.ConstructExampleOrBoardProjectActionBuilder(exampleProjectId, add);

			if (actionBuilder == null)
			{
				return null;
			}

			return actionBuilder.Actions;
		}
		#endregion

		#region Private

		/// <summary>
		/// Requires both Project and ExampleProjectActionBuilder to be set; the main file is
		/// located by the template's name.
		/// </summary>
		private void PostProjectCreationActions()
		{
			ExampleProjectUtils.OpenMainProjectFile(this.Project, this.ExampleProjectActionBuilder.ProjectTemplateData.Name);
			this.OnInvalidateItems();
			AsfWizardEventListener.Instance.OnExampleProjectCreated(new AsfProject(this.Project.Object as AvrProjectNode));
		}

		/// <summary>
	    /// If there are no modules added and if there exist an asf.h file, delete the asf.h file
	    /// </summary>
	    private void DeleteAsfHeaderFileIfNoModules()
		{
			var rootFolder = ProjectUtilities.GetRootAsfFolder();
			var asfHeader = rootFolder + Path.DirectorySeparatorChar + "asf.h";
			var projectDirectory = Path.GetDirectoryName(this.Project.FullName);
			// The header path is built relative to the project file's folder. For a project at
			// "C:\P\App\App.cproj" and a root ASF folder R, it checks "C:\P\App\R\asf.h" and
			// passes "R\asf.h" to the delete call.
			var asfHeaderPath = projectDirectory + Path.DirectorySeparatorChar + asfHeader;

			// Remove the file only if it exists
			if (File.Exists(asfHeaderPath))
			{
				ExampleProjectUtils.DeleteProjectItem(this.Project, asfHeader, false);
			}
		}

		private ExampleProjectActionBuilder ConstructExampleOrBoardProjectActionBuilder(string exampleProjectId, bool add = true)
		{
			return ExampleProjectUtils.ConstructExampleOrBoardProjectActionBuilder(Distribution, _asfVersion, exampleProjectId, _deviceName, add);
		}

		private string CreateNewGccProject()
		{
			// C++ templates use the "Avrgcc_cpp_exe.zip" package and all others use "Avrgcc.zip".
			// The returned name is later added to the MRU list.
			return ExampleProjectUtils.CreateNewProject(this.ExampleProjectActionBuilder.IsCppProject()
														  ? "Avrgcc_cpp_exe.zip"
														  : "Avrgcc.zip",
														"CandCPP",
														_createProjDirectory, _projectName,
														_solutionName, _createInExistingSolution);
		}

		private void ExecuteProjectActions()
		{
			ExampleProjectUtils.ExecuteProjectActions(this.Project, this.ExampleProjectActionBuilder, this._deleteMainFile);
		}

		/// <summary>
		/// A missing DTE service throws here, and the public callers' catch blocks turn that
		/// exception into a failure report.
		/// </summary>
		private void GetDteObject()
		{
			if (_dte == null)
			{
				_dte =
				   (DTE)Package.GetGlobalService(typeof(DTE));

				if (_dte == null)
				{
					throw new Exception("Could not get DTE object from DTE global service.");
				}
			}

		}

		private static void UpdateStatusBarText(string statusMessage)
		{
			ExampleProjectUtils.UpdateStatusBarText(statusMessage);
		}

		/// <summary>
		/// When the status service is unavailable, the report is dropped silently.
		/// </summary>
		private static void ReportStatus(Status status)
		{
			var statusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
			if (statusReportService != null)
			{
				statusReportService.ReportStatus(status);
			}
		}

		private void OnInvalidateItems()
		{
			// Only AVR project nodes are refreshed; any other project object is left alone.
			if (this.Project.Object != null && this.Project.Object is AvrProjectNode)
			{
				(this.Project.Object as AvrProjectNode)
					.OnInvalidateItems(this.Project.Object as AvrProjectNode);
			}
		}
		#endregion
		#endregion
	}
}
