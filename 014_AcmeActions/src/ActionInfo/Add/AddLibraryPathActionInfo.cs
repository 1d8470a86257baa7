/*
 * Describes adding a library folder path to the project. LibraryFolderPath appears in the
 * description, and every ActionExecutor read makes a new executor.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Add
{
	public class AddLibraryPathActionInfo : ComponentActionInfo
	{
        public string LibraryFolderPath { get; set; }
		public override string ActionDescription => $"Adding Library Path : {LibraryFolderPath}";
		public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetAddLibraryPathActionExecutor(this);
		public override ActionType ActionType => ActionType.Add;
	}
}
