namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add
{
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

    /// <scope>Public</scope>
    /// <summary>
    /// Defines AddDefineSymbolActionInfo to add a define symbol.
    /// </summary>
    public class AddDefineSymbolActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the SymbolName to be added.
        /// </summary>
        public string SymbolName { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the DefineSymbolExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // The executor is resolved from the current provider whenever this property is read.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetDefineSymbolExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The symbol is shown as stored, with no -D prefix.
                return string.Format(Resources.DefineSymbolOperationActionElementDescription,
                                     this.SymbolName);
            }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the DefineSymbolFilter.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters.IModuleActionFilter ActionFilter
        {
            // The provider supplies the filter that decides whether this symbol is added.
            get { return AppBuilderContext.CurrentProvider.ActionFilters.GetAddDefineSymbolActionFilter(this); }
        }
    }

}
