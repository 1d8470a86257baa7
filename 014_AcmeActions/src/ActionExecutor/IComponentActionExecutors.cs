/*
 * Declares a lookup that returns the executor for an import action's info.
 */
using Acme.Actions.ActionInfo.Add;

namespace Acme.Actions.ActionExecutor
{
    public interface IComponentActionExecutors
    {
        IComponentActionExecutor GetImportFileExecutor(ImportActionInfo importActionInfo);
    }
}
