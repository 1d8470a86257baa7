/*
 * Describes adding a single folder to the include search path. The folder appears in the
 * description text, and the factory builds the executor.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Add
{
	public class IncludeActionInfo : ComponentActionInfo
	{
		public string IncludeFolderPath { get; set; }

		public override string ActionDescription => $"Add Folder : {IncludeFolderPath} to include search path";
		public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetIncludeFileExecutor(this);
		public override ActionType ActionType => ActionType.Add;
	}
}
