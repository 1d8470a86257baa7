/*
 * Describes removing one folder, LibrarySearchFolderPath, from the library search paths; the
 * executor comes from the shared ComponentActionExecutors instance, bound to this info, and the
 * action type is Remove.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Remove
{
    public class RemoveLibrarySearchPathActionInfo : ComponentActionInfo
    {
        public string LibrarySearchFolderPath { get; set; }

        public override string ActionDescription
        {
            get { return string.Format(@"Remove Library search path {0} ", LibrarySearchFolderPath); }
        }
        public override IComponentActionExecutor ActionExecutor
        {
            get { return ComponentActionExecutors.Instance.GetRemoveLibraryPathActionExecutor(this); }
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
