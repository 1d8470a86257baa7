using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add
{
    /// <summary>
    /// Defines AddIncludeActionInfo to add a include path.
    /// </summary>
    public class AddIncludeActionInfo : ModuleActionInfo
    {

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the IncludeFolderPath to be added.
        /// </summary>
        public string IncludeFolderPath { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the AddIncludeExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // The executor is resolved from the current provider whenever this property is read.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetAddIncludeExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The path is inserted unchanged into the resource message.
                return string.Format(Resources.AddIncludeOperationActionDescription,
                                     this.IncludeFolderPath);
            }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the AddIncludeFilter.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters.IModuleActionFilter ActionFilter
        {
            // The include path passes through the provider's filter before it is executed.
            get { return AppBuilderContext.CurrentProvider.ActionFilters.GetAddIncludePathFilter(this); }
        }
    }
}
