/*
 * Describes removing the default main file. It carries no data of its own, so the executor
 * obtained from the shared ComponentActionExecutors instance receives only this info and its Log.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Remove
{
    public class RemoveMainFileActionInfo : ComponentActionInfo
    {
        public override string ActionDescription
        {
            get { return "Removing default main file"; }
        }

        public override IComponentActionExecutor ActionExecutor
        {
            get { return ComponentActionExecutors.Instance.GetRemoveMainFileExecutor(this); }
        }
        public override ActionType ActionType
        {
            get
            {
                return ActionType.Remove;
            }
        }
    }
}
