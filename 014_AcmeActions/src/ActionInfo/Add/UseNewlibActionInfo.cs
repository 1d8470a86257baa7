/*
 * Describes setting the UseNewlibNano linker option; the info carries no data beyond what
 * ComponentActionInfo provides.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Add
{
	public class UseNewlibActionInfo : ComponentActionInfo
	{
		public override string ActionDescription => $"Set the linker option UseNewlibNano";
		public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetUseNewlibNanoActionExecutor(this);
		public override ActionType ActionType => ActionType.Add;
	}
}
