/*
 * Describes importing one library file named by LibraryName, which also fills the description.
 * Each ActionExecutor read builds a new executor.
 */
using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo.Add
{
	public class AddLibraryFileActionInfo : ComponentActionInfo
	{
        public string LibraryName { get; set; }
		public override string ActionDescription => $"Importing Library File : {LibraryName}";
		public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetAddLibraryFileExecutor(this);
		public override ActionType ActionType => ActionType.Add;
	}
}
