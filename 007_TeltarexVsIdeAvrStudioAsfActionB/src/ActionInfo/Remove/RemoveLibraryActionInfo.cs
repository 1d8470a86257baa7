using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove
{
    /// <summary>
    /// Defines ActionInfo to remove a library.
    /// </summary>
    public class RemoveLibraryActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the LibraryName that is to be removed.
        /// </summary>
        public string LibraryName { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the RemoveLibraryExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // No filter is overridden here, so the base returns null and library removal runs
            // without a filter.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetRemoveLibraryExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The library name is inserted unchanged into the resource message.
                return string.Format(Resources.RemoveLibraryOperationActionElementDescription,
                                     this.LibraryName);
            }
        }
    }
}
