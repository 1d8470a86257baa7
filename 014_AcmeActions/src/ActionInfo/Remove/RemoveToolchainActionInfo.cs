/*
 * Describes removing the toolchain-mapped settings from an environment configuration file.
 * envConfigurationList carries the XML nodes to act on, and the shared ComponentActionExecutors
 * instance supplies the executor bound to this info.
 */
using Acme.Actions.ActionExecutor;
using System.Xml;

namespace Acme.Actions.ActionInfo.Remove
{
    public class RemoveToolchainActionInfo : ComponentActionInfo
    {
        public override string ActionDescription
        {
            get { return "Remove all the settings mapped to toolchain property from EnvConfig File"; }
        }

        public override IComponentActionExecutor ActionExecutor
        {
            get { return ComponentActionExecutors.Instance.GetRemoveToolchainActionExecutor(this); }
        }

        public override ActionType ActionType
        {
            get
            {
                return ActionType.Remove;
            }
        }

        public XmlNodeList envConfigurationList { get; set; }
    }
}
