namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add
{
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

    /// <scope>Public</scope>
    /// <summary>
    /// Defines Add Assembler flag Action Info to add an Assembler symbol.
    /// </summary>
    public class AddAssemblerFlagActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the symbol name that willbe added to the assembler flags.
        /// </summary>
        public string SymbolName { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the AddAssemblerFlagsActionExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // The executor is resolved from the current provider whenever this property is read.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetAddAssemblerFlagsActionExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // Store the bare symbol, because "-D" is added here. For example, "F_CPU" is shown
                // as "-DF_CPU".
                return string.Format(Resources.AddAssemblerFlagOperationActionElementDescription,
                                     "-D" + this.SymbolName);
            }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action filter.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters.IModuleActionFilter ActionFilter
        {
            // The provider's filter decides whether this flag is added.
            get { return AppBuilderContext.CurrentProvider.ActionFilters.GetAddAssemblerFlagActionFilter(this); }
        }
    }
}
