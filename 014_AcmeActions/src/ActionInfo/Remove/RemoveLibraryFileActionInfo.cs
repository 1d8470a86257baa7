/*
 * Describes removing the library named LibraryName from the project; the shared
 * ComponentActionExecutors instance supplies the executor bound to this info, and the action type
 * is Remove.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Remove
{
    public class RemoveLibraryFileActionInfo : ComponentActionInfo
    {
        public string LibraryName { get; set; }
        public override string ActionDescription
        {
            get { return string.Format("Remove Library File {0}",LibraryName); }
        }
        public override IComponentActionExecutor ActionExecutor
        {
            get { return ComponentActionExecutors.Instance.GetRemoveLibraryFileActionExecutor(this); }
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
