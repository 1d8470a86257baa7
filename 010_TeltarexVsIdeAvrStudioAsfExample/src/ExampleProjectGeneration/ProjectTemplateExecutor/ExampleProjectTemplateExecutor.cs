/*
 * Runs a single-project example template by delegating to one ExampleProjectTemplateCreator built
 * from the given parameters. Execute passes the stored project Id to the creator and hands back
 * any exception trace it produces.
 */
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;
using System.Diagnostics.CodeAnalysis;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration.ProjectTemplateExecutor
{
	[ExcludeFromCodeCoverage]
	public class ExampleProjectTemplateExecutor: IProjectTemplateExecutor
	{
		private readonly ExampleProjectTemplateCreator _exampleProjectTemplateCreator;
		private readonly string _projectId;

		public ExampleProjectTemplateExecutor(ExampleProjectParams projectParams, string projectId)
		{
			_projectId = projectId;
			_exampleProjectTemplateCreator = new ExampleProjectTemplateCreator(projectParams);
		}

		public void Execute(out string exceptionTrace)
		{
			// CreateExampleProject runs the post-creation actions itself (main file, refresh,
			// created event), and only when the project was created.
			_exampleProjectTemplateCreator.CreateExampleProject(_projectId, out exceptionTrace);
		}

		/// <summary>
		/// Opens the main file only when an action builder exists, and skips the refresh and the
		/// created event when the creator has no project.
		/// </summary>
		private void PostProjectCreationActions()
		{
			var project = _exampleProjectTemplateCreator.Project;

			if (_exampleProjectTemplateCreator.ExampleProjectActionBuilder != null)
			{
				ExampleProjectUtils.OpenMainProjectFile(project, _exampleProjectTemplateCreator.ExampleProjectActionBuilder.ProjectTemplateData.Name);
			}

			if (project == null)
			{
				return;
			}

			OnInvalidateItems(project);

			AsfWizardEventListener.Instance.OnExampleProjectCreated(new AsfProject(project.Object as AvrProjectNode));
		}

		private static void OnInvalidateItems(EnvDTE.Project project)
		{
			if (project.Object != null && project.Object is AvrProjectNode)
			{
				(project.Object as AvrProjectNode)
					.OnInvalidateItems(project.Object as AvrProjectNode);
			}
		}
	}
}
