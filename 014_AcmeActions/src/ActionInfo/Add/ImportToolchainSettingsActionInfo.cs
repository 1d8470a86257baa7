/*
 * Describes importing toolchain settings from the file at FilePath. Each ActionExecutor read asks
 * the shared factory for a new executor.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Add
{
	public class ImportToolchainSettingsActionInfo : ComponentActionInfo
	{
		public string FilePath { get; set; }

		public override string ActionDescription => $"Importing Toolchain Setttings";
		public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetImportToolchainSettingsExecutor(this);
		public override ActionType ActionType => ActionType.Add;
	}
}
