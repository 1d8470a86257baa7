/*
 * Describes a backup of one modified file; the executor comes from the shared
 * ComponentActionExecutors instance, bound to this info, and the action reports itself as
 * ActionType.Backup.
 */
using Acme.Actions.ActionExecutor;
using Acme.DataModel.Model;

namespace Acme.Actions.ActionInfo.Backup
{
    public class BackUpActionInfo : ComponentActionInfo
    {
        public override string ActionDescription
        {
            // Reads ModifiedFileItem.Name, so ModifiedFileItem must be set before the description
            // is requested.
            get { return string.Format("Back Up for file {0}", ModifiedFileItem.Name); }
        }

        public ModifiedFileItem ModifiedFileItem { get; set; }

        public override IComponentActionExecutor ActionExecutor
        {
            get { return ComponentActionExecutors.Instance.GetBackUpActionExecutor(this); }
        }

        public override ActionType ActionType
        {
            get
            {
                return ActionType.Backup;
            }
        }
    }
}
