/*
 * Describes removing a list of folders, IncludeFolderPaths, from the include search path in a
 * single action; the executor comes from the shared ComponentActionExecutors instance, bound to
 * this info, and the action type is Remove.
 */
using Acme.Actions.ActionExecutor;
using System.Collections.Generic;

namespace Acme.Actions.ActionInfo.Remove
{
    public class RemoveIncludeAllActionInfo : ComponentActionInfo
    {
        public List<string> IncludeFolderPaths { get; set; }

        public override string ActionDescription
        {
            get { return string.Format("Remove folder {0} from include search path", IncludeFolderPaths); }
        }
        public override IComponentActionExecutor ActionExecutor
        {
            get { return ComponentActionExecutors.Instance.GetRemoveIncludeAllActionExecutor(this); }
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
