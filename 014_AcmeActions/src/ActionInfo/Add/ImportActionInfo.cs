/*
 * Describes importing one AcmeFile into the project. The source path, the destination path and the
 * description are all derived from File, so File must be set before any of them is read.
 */
using Acme.Actions.ActionExecutor;
using Acme.DataModel.Model;
using System;

namespace Acme.Actions.ActionInfo.Add
{
	public class ImportActionInfo : ComponentActionInfo,IEquatable<ImportActionInfo>
	{
        public override string ActionDescription => $"Import File : {File.Name}";
        public override IComponentActionExecutor ActionExecutor => ComponentActionExecutors.Instance.GetImportFileExecutor(this);
		public override ActionType ActionType => ActionType.Add;
		public AcmeFile File { get; set; }
		public string SourcePath => File.OriginalFilePath;
		public string DestinationPath => File.Name;
		public bool SetBuildAction { get; set; }

        /// <summary>
        /// Two imports match when the file name and category agree; the other fields are ignored.
        /// </summary>
        public bool Equals(ImportActionInfo other)
        {
			return (File.Name == other.File.Name && File.Category == other.File.Category);
		}
    }
}
