/*
 * Builds an ASF example project by running six executors in sequence against the same model.
 * Creating the GCC project comes first, because the steps after it find the project through
 * ProjectName. The property getter builds a fresh list of new executors on every access.
 */
using Fdk.ActionBase.ActionExecutors;
using Fdk.DataProvider.DataModel;

namespace Fdk.ActionBase.ProjectCreators
{
    public class AsfExampleContributorProjectCreator: IFdkProjectCreator
    {
        private readonly IFdkProject _fdkProjectModel;

        public FdkProjectActions FdkProjectActions => new FdkProjectActions
        {
            new CreateGccProjectActionExecutor(),
            new SetAsfVersionInProjectActionExecutor(),
            new AddAsfXmlProjectItemActionExecutor(),
            new AddBoardActionExecutor(),
            new AddExtensionManifestActionExecutor(),
            new AddLicenseFileActionExecutor(),
        };

        public AsfExampleContributorProjectCreator(IFdkProject fdkProjectModel)
        {
            _fdkProjectModel = fdkProjectModel;
        }

        /// <summary>
        /// An exception from any step stops the remaining ones from running and reaches the
        /// caller.
        /// </summary>
        public void Create()
        {
            foreach (var fdkProjectAction in FdkProjectActions)
            {
                fdkProjectAction.Execute(_fdkProjectModel);
            }
        }
    }
}
