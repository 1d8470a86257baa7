/*
 * Describes removing the linker script path given in FilePath; the executor comes from the shared
 * ComponentActionExecutors instance, bound to this info, and the action type is Remove.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Remove
{
    public class RemoveLinkerScriptPathActionInfo : ComponentActionInfo
    {
        public string FilePath { get; set; }

        public override string ActionDescription
        {
            get { return string.Format("Remove Linker Scriptpath "); }
        }
        public override IComponentActionExecutor ActionExecutor
        {
            get { return ComponentActionExecutors.Instance.GetRemoveLinkerPathActionExecutor(this); }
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
