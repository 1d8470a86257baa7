/*
 * Describes removing one folder, IncludeFolderPath, from the include search path; the shared
 * ComponentActionExecutors instance supplies the executor bound to this info, and the action type
 * is Remove.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Remove
{
    public class RemoveIncludeActionInfo : ComponentActionInfo
    {
        public string IncludeFolderPath { get; set; }

        public override string ActionDescription
        {
            // For a path of inc/drv this gives "Remove folder inc/drv from include search path".
            get { return string.Format("Remove folder {0} from include search path", IncludeFolderPath); }
        }
        public override IComponentActionExecutor ActionExecutor
        {
            get { return ComponentActionExecutors.Instance.GetRemoveIncludeActionExecutor(this); }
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
