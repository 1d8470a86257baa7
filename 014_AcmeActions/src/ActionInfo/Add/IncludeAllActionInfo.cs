/*
 * Describes adding several folders to the include search path at once.
 */
using Acme.Actions.ActionExecutor;
using System.Collections.Generic;

namespace Acme.Actions.ActionInfo.Add
{
	public class IncludeAllActionInfo : ComponentActionInfo
	{
		public List<string> IncludeFolderPaths { get; set; }

		/// <summary>
		/// Joins the paths with a comma and a space, so inc and src give "inc, src". A null list
		/// makes string.Join throw.
		/// </summary>
		public override string ActionDescription => $"Add all Folder : {string.Join(", ", IncludeFolderPaths)} to include search path";
		public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetIncludeAllFileExecutor(this);
		public override ActionType ActionType => ActionType.Add;
	}
}
