using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove
{
    /// <summary>
    /// Defines Remove Include Action Info to remove a include path.
    /// </summary>
    public class RemoveIncludeActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the IncludeFolderPath that needs to be removed.
        /// </summary>
        public string IncludeFolderPath { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the RemoveIncludeExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // The executor is resolved from the current provider whenever this property is read.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetRemoveIncludeExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The folder path is inserted unchanged into the resource message.
                return string.Format(Resources.RemoveIncludeOperationActionElementDescription,
                                     this.IncludeFolderPath);
            }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the RemoveIncludeFilter.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters.IModuleActionFilter ActionFilter
        {
            // The filter comes from the provider's include-path filter. Filters are looked up
            // freshly each time this property is read.
            get { return AppBuilderContext.CurrentProvider.ActionFilters.GetRemoveIncludePathFilter(this); }
        }
    }
}
