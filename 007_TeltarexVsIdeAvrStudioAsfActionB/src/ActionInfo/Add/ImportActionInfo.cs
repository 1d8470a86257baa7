using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
using Microsoft.VisualStudio.Project;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add
{
    /// <summary>
    /// Defines Import ActionInfo to import a file from a source path to a destination path.
    /// </summary>
    public class ImportActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Defines Import ActionInfo
        /// </summary>
        public ImportActionInfo()
        {
            // The build action is applied only when SetBuildAction is true. BuildAction None is
            // just the default value.
            this.SetBuildAction = false;
            this.BuildAction = BuildAction.None;
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the source path from where the file is to be copied.
        /// </summary>
        public string SourcePath { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the destination path where the file is to be copied.
        /// </summary>
        public string DestinationPath { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets whether the BuildAction has to be set.
        /// </summary>
        public bool SetBuildAction { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the BuildAction.
        /// </summary>
        public BuildAction BuildAction { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the ImportFileExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // The executor is resolved from the current provider whenever this property is read.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetImportFileExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The description names the destination, not the source path.
                return string.Format(Resources.ImportOperationActionElementDescription,
                                     this.DestinationPath);
            }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the ImportFileFilter.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters.IModuleActionFilter ActionFilter
        {
            // The provider's import filter can decide whether the copy should run.
            get { return AppBuilderContext.CurrentProvider.ActionFilters.GetImportFileFilter(this); }
        }
    }
}
