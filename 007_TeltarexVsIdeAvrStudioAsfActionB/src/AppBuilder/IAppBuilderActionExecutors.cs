/*
 * Maps each kind of project action to the IDE-specific executor that carries it out, so a provider
 * can hand back its own implementation through IAppBuilderProvider.ActionExecutors. A caller
 * passes the parsed action info to the matching factory method and then calls Execute(project) on
 * the result. Most actions come in add/remove pairs (include paths, libraries, library paths,
 * define symbols, assembler flags, post-build commands), with file import and delete as a further
 * pair. Device series, ASF header and property setting have only one method each.
 */
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Add = Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Remove = Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder
{
    public interface IAppBuilderActionExecutors
    {
        IModuleActionExecutor GetAddIncludeExecutor(
            Add.AddIncludeActionInfo includeElement);

        IModuleActionExecutor GetAddLibraryExecutor(
            Add.AddLibraryActionInfo addLibraryElement);

        IModuleActionExecutor GetAddLibraryPathExecutor(
            Add.AddLibraryPathActionInfo addLibraryPathElement);

        IModuleActionExecutor GetDefineSymbolExecutor(
            Add.AddDefineSymbolActionInfo defineSymbolActionElement);

        IModuleActionExecutor GetImportFileExecutor(
            Add.ImportActionInfo importActionElement);

        /// <summary>
        /// Counterpart of GetRemovePostBuildCmdExecutor, though the add side takes a build-events
        /// action info rather than a post-build command one.
        /// </summary>
        IModuleActionExecutor GetAddPostBuildCmdExecutor(
            Add.AddBuildEventsActionInfo addBuildEventsActionElement);

        /// <summary>
        /// The result is typed only as IModuleActionExecutor, so reading FilesDeletedFromProject or
        /// FilesImportedIntoProject means casting it to IFrameworkProjectFileModifier first.
        /// </summary>
        IModuleActionExecutor GetDeleteFileExecutor(
            Remove.DeleteActionInfo deleteActionElement);

        IModuleActionExecutor GetRemoveDefineSymbolExecutor(
            Remove.RemoveDefineSymbolActionInfo removeDefineSymbolActionElement);

        IModuleActionExecutor GetRemoveIncludeExecutor(
            Remove.RemoveIncludeActionInfo removeIncludeActionElement);

        IModuleActionExecutor GetRemoveLibraryExecutor(
            Remove.RemoveLibraryActionInfo removeLibraryActionElement);

        IModuleActionExecutor GetRemoveLibraryPathExecutor(
            Remove.RemoveLibraryPathActionInfo removeLibraryPathActionElement);

        IModuleActionExecutor GetRemovePostBuildCmdExecutor(
            Remove.RemovePostBuildCmdActionInfo removePostBuildCmdActionInfo);

        /// <summary>
        /// These three take action infos from the ActionInfo namespace itself, not from the Add or
        /// Remove aliases, and have no opposite operation.
        /// </summary>
        IModuleActionExecutor GetDeviceSeriesActionExecutor(
            DeviceSeriesActionInfo deviceSeriesActionInfo);

        IModuleActionExecutor GetAddAsfHeaderActionExecutor(
            AddAsfHeaderActionInfo addAsfHeaderActionInfo);

        IModuleActionExecutor GetPropertySetterActionExecutor(
            PropertySetterActionInfo propertySetterActionInfo);

        /// <summary>
        /// Assembler flags are among the few actions that also have matching filter factories in
        /// IAppBuilderActionFilters.
        /// </summary>
        IModuleActionExecutor GetAddAssemblerFlagsActionExecutor(
            Add.AddAssemblerFlagActionInfo addAssemblerFlagActionInfo);

        IModuleActionExecutor GetRemoveAssemblerFlagsActionExecutor(
            Remove.RemoveAssemblerFlagActionInfo removeAssemblerFlagActionInfo);
    }
}
