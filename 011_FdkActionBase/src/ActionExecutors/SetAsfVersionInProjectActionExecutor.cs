/*
 * Records the contributor's UniqueId, AsfVersion and AsfXmlPath as the project properties
 * FdkProject, AsfVersion and AsfXmlPath, then saves the project. Nothing is written unless the
 * project's automation object is a ProjectNode. The public constants hold these property names.
 */
using Fdk.DataProvider.DataModel;
using Microsoft.VisualStudio.Project;
using Fdk.Common;

namespace Fdk.ActionBase.ActionExecutors
{
    public class SetAsfVersionInProjectActionExecutor : IFdkProjectActionExecutor
    {
        private IFdkProject _fdkProjectModel;
        public const string AsfVersionProjectPropertyName = "AsfVersion";
        public const string FdkProject = "FdkProject";
        public const string AsfXmlPath = "AsfXmlPath";
        private AsfExampleProjectContributor AsfExampleProjectContributor => _fdkProjectModel as AsfExampleProjectContributor;

        public void Execute(IFdkProject fdkProjectModel)
        {
            _fdkProjectModel = fdkProjectModel;
            var project = fdkProjectModel.ProjectName.GetProject();
            var projectNode = project.Object as ProjectNode;
            if (projectNode != null)
            {
                projectNode.SetProjectProperty(FdkProject, AsfExampleProjectContributor.UniqueId);
                projectNode.SetProjectProperty(AsfVersionProjectPropertyName, AsfExampleProjectContributor.AsfVersion);
                projectNode.SetProjectProperty(AsfXmlPath, AsfExampleProjectContributor.AsfXmlPath);
                // Saving writes the three properties into the project file.
                project.Save("");
            }
        }
    }
}
