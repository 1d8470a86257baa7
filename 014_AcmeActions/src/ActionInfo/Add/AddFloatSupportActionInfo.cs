/*
 * Describes adding floating point support options. Each ActionExecutor read gets a new executor
 * from the shared factory.
 */
using Acme.Actions.ActionExecutor;



namespace Acme.Actions.ActionInfo.Add
{
	public class AddFloatSupportActionInfo : ComponentActionInfo
	{
		public override string ActionDescription => $"Add options for floating point support.";
		public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetAddFloatSupportActionExecutor(this);
		public override ActionType ActionType => ActionType.Add;
	}
}
