/*
 * Describes applying toolchain settings from an environment config. The XML nodes to apply travel
 * to the executor in envConfigurationList.
 */
using Acme.Actions.ActionExecutor;
using System.Xml;

namespace Acme.Actions.ActionInfo.Add
{
	public class AddToolchainActionInfo : ComponentActionInfo
	{
		public override string ActionDescription => $"Apply the toolchain settings from EnvConfig File";
		public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetAddToolchainActionExecutor(this);
		public override ActionType ActionType => ActionType.Add;
		public XmlNodeList envConfigurationList { get; set; }
	}
}
