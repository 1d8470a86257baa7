using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add
{
    /// <summary>
    /// Defines AddLibrary Action Info to add a library.
    /// </summary>
    public class AddLibraryActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the LibraryName to be added.
        /// </summary>
        public string LibraryName { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets whether the library is a compiler or assembler library.
        /// </summary>
        public bool IsCompilerLibrary { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the AddLibraryExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // IsCompilerLibrary is not read here. Only the executor acts on it.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetAddLibraryExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // Only the library name appears in the description. Whether it is a compiler or
                // assembler library is not shown.
                return string.Format(Resources.AddLibraryOperationActionElementDescription, 
                                    this.LibraryName);
            }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the ActionFilter.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters.IModuleActionFilter ActionFilter
        {
            // This override explicitly states that no filter applies, which is the same result as
            // the base class.
            get { return null; }
        }
    }
}
