/*
 * Describes a remove step for the files listed in nonsecureCmsisFilesPathInfo. The class has no
 * access modifier, so it is internal to this assembly. The executor comes from the shared
 * ComponentActionExecutors instance, bound to this info, and the action type is Remove.
 */
using Acme.Actions.ActionExecutor;
using Acme.DataModel.Model;
using System.Collections.Generic;

namespace Acme.Actions.ActionInfo.Remove
{
    class RemoveNonsecureFilesActionInfo : ComponentActionInfo
    {
        public List<NonsecureCmsisFilesPathInfo> nonsecureCmsisFilesPathInfo { get; set; }

        public override string ActionDescription
        {
            get { return string.Format("Importing NonSecured Files into Project"); }
        }
        public override IComponentActionExecutor ActionExecutor
        {
            get { return ComponentActionExecutors.Instance.GetRemoveNonsecureFilesExecutor(this); }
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
