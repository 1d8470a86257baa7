/*
 * Builds a solution made of several example projects listed by one template. Execute resolves the
 * distribution and template, picks the references to build (all of them, or only the Ids the
 * caller chose) and creates each one with its own ExampleProjectTemplateCreator. It then wires
 * build dependencies between the created projects and refreshes every loaded project. The first
 * project opens a new solution and the rest are added to it. The Id-to-name map filled during
 * creation is the only link between the creation and dependency steps, so the order in Execute
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Teltarex.Studio.Services;
using Teltarex.Studio.Utilities.Shell;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Project;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration.ProjectTemplateExecutor
{
	[ExcludeFromCodeCoverage]
	public class SolutionProjectTemplateExecutor: IProjectTemplateExecutor
	{
		#region Fields

		private readonly ExampleProjectParams _solutionExampleProjectParams;
		private readonly string _solutionExampleProjectId;

		/// <summary>
		/// Filled by CreateProject and read by AddProjectReferences to find each created project by
		/// name.
		/// </summary>
		private readonly Dictionary<string, string> idToProjectNameMapper = new Dictionary<string, string>();
		private ProjectTemplateData _solutionProjectTemplateData;
		private Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution.AsfDistribution _asfAistribution;
		private IEnumerable<string> _selectedProjectRef;

		#endregion

		#region Ctor

		public SolutionProjectTemplateExecutor(ExampleProjectParams projectParams, string projectId, IEnumerable<string> projectRefs = null)
		{
			_solutionExampleProjectParams = projectParams;
			_solutionExampleProjectId = projectId;
			_selectedProjectRef = projectRefs;
		}

		#endregion

		#region Methods

		public void Execute(out string exceptionTrace)
		{
			_asfAistribution = AsfDistributionManager.Instance.GetVersion(_solutionExampleProjectParams.DistributionId,_solutionExampleProjectParams.AsfVersion);
			_solutionProjectTemplateData = ExampleProjectUtils.GetProjectTemplateData(_asfAistribution, _solutionExampleProjectId);

			this.UpdateSelectedProjectRef();
			this.CreateProject(out exceptionTrace);
			// Runs even when some creations reported a trace. References whose projects can't be
			// found are then handled by the checks inside.
			this.AddProjectReferences();
			PostProjectCreationActions();
		}

		#endregion

		#region Private

		private void CreateProject(out string exceptionTrace)
		{
			exceptionTrace = string.Empty;
			// Only the first reference creates a new solution; every later one sets "Add to
			// Solution", which the creator reads as adding to the open solution.
			bool firstProject = true;

			foreach (var projectRef in SelectedProjectRefs)
			{
				var projData = ExampleProjectUtils.GetProjectTemplateData(_asfAistribution, projectRef.Id);
				ExampleProjectTemplateCreator exampleProjectTemplateCreator = new ExampleProjectTemplateCreator(new ExampleProjectParams()
																												{
																													AsfVersion = _asfAistribution.Version.VersionText,
																													SelectedCreationType = firstProject ? "Create New Solution" : "Add to Solution",
																													DeviceName = projData.Device,
																													ProjectName = projData.Name,
																													DistributionId = _solutionExampleProjectParams.DistributionId,
																													ProjectDirectory = firstProject
																																? _solutionExampleProjectParams.ProjectDirectory
																																: Path.Combine(_solutionExampleProjectParams.ProjectDirectory, _solutionExampleProjectParams.SolutionName),
																													SolutionName = _solutionExampleProjectParams.SolutionName
																												});

				// Each project's trace is appended to exceptionTrace, so earlier results are kept.
				string projectTrace;
				exampleProjectTemplateCreator.CreateExampleProject(projectRef.Id, out projectTrace);
				if (!string.IsNullOrEmpty(projectTrace))
				{
					exceptionTrace = string.IsNullOrEmpty(exceptionTrace) ? projectTrace : exceptionTrace + Environment.NewLine + projectTrace;
				}
				// The mapping is recorded whether or not creation succeeded. A repeated Id makes
				// Add throw out of Execute.
				idToProjectNameMapper.Add(projectRef.Id, projData.Name);
				firstProject = false;
			}
		}

		private void AddProjectReferences()
		{
			foreach (ProjectReference projectRef in SelectedProjectRefs)
			{
				try
				{
					// Skips references with no dependency, or whose dependency was not created in
					// this run, for example because the selection left it out.
					if (string.IsNullOrWhiteSpace(projectRef.DependsOn) || !idToProjectNameMapper.ContainsKey(projectRef.DependsOn))
					{
						continue;
					}

					string projName = idToProjectNameMapper[projectRef.Id];
					var project = GetDteProject(projName);

					string dependProj = idToProjectNameMapper[projectRef.DependsOn];
					var dependProject = GetDteProject(dependProj);

					if (project == null || dependProject == null)
					{
						// This return ends the whole loop, so references after this one get no
						// dependencies.
						return;
					}

					// Adds the dependency to the solution's build order and then records it in the
					// project through SetProjectDependency.
					var buildDependency = project.DTE.Solution.SolutionBuild.BuildDependencies.Item(project.UniqueName);

					if (buildDependency != null)
					{
						buildDependency.AddProject(dependProject.UniqueName);
					}

					ExampleProjectUtils.SetProjectDependency(project, dependProject);
				}
				catch (Exception exception)
				{
					// Because the catch is inside the loop, a failure on one reference is reported
					// and the loop moves on to the next.
					ReportStatus(new Status(12000, StatusSeverity.Error, string.Format("Failed to add project refernce'{0}", exception.Message), exception.InnerException));
				}
			}

		}

		private static EnvDTE.Project GetDteProject(string projectName)
		{
			// The project file is named after the project, so the whole file name is compared.
			return ShellServices.DTE().Solution.Projects.Cast<EnvDTE.Project>().FirstOrDefault(project => string.Equals(Path.GetFileNameWithoutExtension(project.FileName), projectName, StringComparison.OrdinalIgnoreCase));
		}

		private static void PostProjectCreationActions()
		{
			// Refreshes every loaded project, not only the ones created in this run.
			foreach (EnvDTE.Project loadedProject in ProjectUtilities.GetLoadedProjects)
			{
				OnInvalidateItems(loadedProject);
			}
		}

		private static void OnInvalidateItems(EnvDTE.Project project)
		{
			// Exceptions are swallowed so that one failing project does not stop the refresh of
			// the rest.
			try
			{
				if (project.Object != null && project.Object is AvrProjectNode)
				{
					(project.Object as AvrProjectNode).OnInvalidateItems(project.Object as AvrProjectNode);
				}
			}
			catch (Exception)
			{
			}
		}

		private static void ReportStatus(Status status)
		{
			var statusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
			if (statusReportService != null)
			{
				statusReportService.ReportStatus(status);
			}
		}

		private void UpdateSelectedProjectRef()
		{
			if (_selectedProjectRef == null)
			{
				// With no selection, the template's own reference list is used in template order.
				SelectedProjectRefs = _solutionProjectTemplateData.ProjectRefs;
				return;
			}

			// Keeps the template order and matches Ids exactly. An empty selection means nothing
			// is created.
			SelectedProjectRefs = _solutionProjectTemplateData.ProjectRefs
				.Where(projectRef => _selectedProjectRef.Contains(projectRef.Id)).ToList();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Stays null until Execute calls UpdateSelectedProjectRef.
		/// </summary>
		public IList<ProjectReference> SelectedProjectRefs { get; private set; }

		#endregion
	}
}
