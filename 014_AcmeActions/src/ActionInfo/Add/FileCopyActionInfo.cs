/*
 * Describes copying one file; its ActionType is None, unlike the Add actions.
 */
using Acme.Actions.ActionExecutor;
using System.IO;

namespace Acme.Actions.ActionInfo.Add
{
	public class FileCopyActionInfo : ComponentActionInfo
	{
		public string FilePath { get; set;}
		/// <summary>
		/// Recomputed on each read; for example, C:\dir\a.txt gives a.txt.
		/// </summary>
		public string FileName => Path.GetFileName(FilePath);
		public string ProjectProperty { get; set; }
		public override string ActionDescription => $"Copying file {FileName} to .acme folder";
		public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetFileCopyActionExecutor(this,ProjectProperty);
		public override ActionType ActionType => ActionType.None;

	}

}
