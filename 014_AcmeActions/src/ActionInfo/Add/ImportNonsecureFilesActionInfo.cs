/*
 * Describes an add step that imports the files listed in nonsecureCmsisFilesPathInfo into a
 * project; the shared ComponentActionExecutors instance supplies the executor bound to this info,
 * and the action type is Add.
 */
using Acme.Actions.ActionExecutor;
using Acme.DataModel.Model;
using System.Collections.Generic;

namespace Acme.Actions.ActionInfo.Add
{
    public class ImportNonsecureFilesActionInfo : ComponentActionInfo
    {
        /// <summary>
        /// The caller fills this before execution; nothing here sets it, so it stays null until
        /// assigned.
        /// </summary>
        public List<NonsecureCmsisFilesPathInfo> nonsecureCmsisFilesPathInfo { get; set; }

        public override string ActionDescription
        {
            get { return string.Format("Importing NonSecured Files into Project"); }
        }
        public override IComponentActionExecutor ActionExecutor
        {
            get { return ComponentActionExecutors.Instance.GetImportNonsecureFilesExecutor(this); }
        }
        public override ActionType ActionType
        {
            get
            {
                return ActionType.Add;
            }
        }
    }
}
