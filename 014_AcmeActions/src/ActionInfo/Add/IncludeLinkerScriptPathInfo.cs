/*
 * Describes adding a linker script path to the linker's miscellaneous properties. FilePath names
 * the script, and isReconfiguration is passed along for the executor to read.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Add
{
	public class IncludeLinkerScriptPathInfo:ComponentActionInfo
	{
		public string FilePath { get; set; }
		public bool isReconfiguration { get; set; }

        public override string ActionDescription => $"Importing NonSecured LinkerScript Info to Linker Miscellaneous Properties";

        public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetLinkerScriptSettingsExecutor(this);

        public override ActionType ActionType => ActionType.Add;
    }
}
