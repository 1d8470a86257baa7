/*
 * Chooses how an example template is run. The template data is looked up in the requested ASF
 * distribution and version. A template that lists project references is run as a multi-project
 * solution, and any other template is run as a single project.
 */
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration.ProjectTemplateExecutor
{
	[ExcludeFromCodeCoverage]
	public static class ProjectTemplateExecutorFactory
	{
		public static IProjectTemplateExecutor GetProjectTemplateExecutor(ExampleProjectParams projectCreationParams, string exampleProjectId, IEnumerable<string> projectRefs = null)
		{
			var asfDistribution = AsfDistributionManager.Instance.GetVersion(projectCreationParams.DistributionId, projectCreationParams.AsfVersion);
			var toBeGeneratedProjectTemplateData = ExampleProjectUtils.GetProjectTemplateData(asfDistribution, exampleProjectId);

			// The caller's projectRefs selection is passed only to the solution executor; the
			// single-project path ignores it.
			if (toBeGeneratedProjectTemplateData.ProjectRefs.Count > 0)
			{
				return new SolutionProjectTemplateExecutor(projectCreationParams, exampleProjectId, projectRefs);
			}

			return new ExampleProjectTemplateExecutor(projectCreationParams, exampleProjectId);
		}
	}
}
