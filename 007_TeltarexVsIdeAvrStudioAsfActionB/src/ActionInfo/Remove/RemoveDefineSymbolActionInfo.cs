using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove
{
    /// <summary>
    /// Defines Remove Define Symbol Action Info to remove a define symbol.
    /// </summary>
    public class RemoveDefineSymbolActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the SymbolName that needs to be removed.
        /// </summary>
        public string SymbolName { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the RemoveDefineSymbolExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // The executor is resolved from the current provider whenever this property is read.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetRemoveDefineSymbolExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The symbol is shown as stored, without the -D prefix that the assembler-flag
                // actions add.
                return string.Format(Resources.RemoveDefineSymbolOperationActionElementDescription,
                                     this.SymbolName);
            }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the RemoveDefineSymbolFilter.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters.IModuleActionFilter ActionFilter
        {
            // The removal goes through the provider's filter for define symbols.
            get { return AppBuilderContext.CurrentProvider.ActionFilters.GetRemoveDefineSymbolActionFilter(this); }
        }
    }
}
