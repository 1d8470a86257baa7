/*
 * Registers the contributor's board with the SAsfService global service for the project named in
 * the model. When that service doesn't implement IAsfServiceEx, the step does nothing. The model
 * must be an AsfExampleProjectContributor for BoardId to be read.
 */
using Asf.Service.Interface;
using Fdk.DataProvider.DataModel;
using EnvDTE;
using Fdk.Common;
using Microsoft.VisualStudio.Shell;
using Teltarex.Studio.Services;

namespace Fdk.ActionBase.ActionExecutors
{
    public class AddBoardActionExecutor : FdkProjectActionExecutor
    {
        private IFdkProject _fdkProjectModel;
        private AsfExampleProjectContributor AsfExampleProjectContributor => _fdkProjectModel as AsfExampleProjectContributor;

        public override void Execute(IFdkProject fdkProjectModel)
        {
            _fdkProjectModel = fdkProjectModel;
            Project project = fdkProjectModel.ProjectName.GetProject();
            if (Package.GetGlobalService(typeof(SAsfService)) is IAsfServiceEx asfService)
            {
                asfService.AddBoard(project, AsfExampleProjectContributor.BoardId);
            }
        }
    }
}
