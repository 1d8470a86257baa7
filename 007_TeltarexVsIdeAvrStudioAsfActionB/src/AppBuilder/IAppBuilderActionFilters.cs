/*
 * Gives each IDE provider a way to supply the filters whose CanIncludeAction decides, before an
 * executor runs, whether an action applies and why not. Only eight action kinds have filters here;
 * every other action in IAppBuilderActionExecutors has none.
 */
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Add = Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Remove = Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder
{
    /// <summary>
    /// This list of actions is supported by all the provider.
    /// </summary>
    public interface IAppBuilderActionFilters
    {
        /// <summary>
        /// File import and delete filters form a pair, like the executors for the same action
        /// infos.
        /// </summary>
        IModuleActionFilter GetImportFileFilter(
            Add.ImportActionInfo importOperationActionElement);

        IModuleActionFilter GetDeleteFileFilter(
            Remove.DeleteActionInfo deleteOperationActionElement);

        /// <summary>
        /// Include path, define symbol and assembler flag filters each come as an add and remove
        /// pair.
        /// </summary>
        IModuleActionFilter GetAddIncludePathFilter(
            Add.AddIncludeActionInfo includeOperationActionElement);

        IModuleActionFilter GetRemoveIncludePathFilter(
            Remove.RemoveIncludeActionInfo removeIncludeOperationActionElement);

        IModuleActionFilter GetAddDefineSymbolActionFilter(
            Add.AddDefineSymbolActionInfo addDefineSymbolActionInfo);

        IModuleActionFilter GetRemoveDefineSymbolActionFilter(
            Remove.RemoveDefineSymbolActionInfo removeDefineSymbolActionInfo);

        IModuleActionFilter GetAddAssemblerFlagActionFilter(
            Add.AddAssemblerFlagActionInfo addAssemblerFlagActionInfo);

        IModuleActionFilter GetRemoveAssemblerFlagActionFilter(
            Remove.RemoveAssemblerFlagActionInfo removeAssemblerFlagActionInfo);
    }
}
