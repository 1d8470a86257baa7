/*
 * One creation step, run against the shared project model.
 */
using Fdk.DataProvider.DataModel;

namespace Fdk.ActionBase
{
    public interface IFdkProjectActionExecutor
    {
        void Execute(IFdkProject fdkProjectModel);
    }
}
