/*
 * Maps a model's ProjectType to its creator. Only AsfExampleProject has a creator; any other type
 * returns null, so callers must check before calling Create.
 */
using Fdk.ActionBase.ProjectCreators;
using Fdk.Common.Globals;
using Fdk.DataProvider.DataModel;

namespace Fdk.ActionBase
{
    public class FdkProjectCreatorFactory
    {
        public static IFdkProjectCreator GetProjectCreator(IFdkProject fdkProjectModel)
        {
            IFdkProjectCreator fdkProjectCreator = null;
            switch (fdkProjectModel.ProjectType)
            {
                case ProjectTypes.AsfExampleProject: 
                {
                    fdkProjectCreator = new AsfExampleContributorProjectCreator(fdkProjectModel);
                    break;
                }
            }

            return fdkProjectCreator;
        }
    }
}
