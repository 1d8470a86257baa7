using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove
{
    /// <summary>
    /// Defines Remove Assembler flag Action Info to remove an Assembler define symbol.
    /// </summary>
    public class RemoveAssemblerFlagActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the symbol name that willbe removed from the assembler flags.
        /// </summary>
        public string SymbolName { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the RemoveAssemblerFlagsActionExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // The executor is resolved from the current provider whenever this property is read.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetRemoveAssemblerFlagsActionExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The description shows the flag in -D form. For example, SymbolName "BOARD" is
                // shown as "-DBOARD". SymbolName itself holds no prefix.
                return string.Format(Resources.RemoveAssemblerFlagOperationActionElementDescription,
                                     "-D" + SymbolName);
            }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action filter.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters.IModuleActionFilter ActionFilter
        {
            // The filter comes from the provider, which can decide whether this removal should
            // run.
            get { return AppBuilderContext.CurrentProvider.ActionFilters.GetRemoveAssemblerFlagActionFilter(this); }
        }
    }
}
