/*
 * Maps ASF module action descriptions to filter objects for AVR Studio projects. It covers only
 * import, delete, include path, define symbol and assembler flag actions, with add and remove
 * forms where both exist. Each Get method builds a new filter around the given action info on
 * every call, so no filter is shared between calls.
 */
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters.Remove;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Providers
{
	public class AvrStudioModuleActionFilter : IAppBuilderActionFilters
	{
		private IAppBuilderProvider _provider;

		public AvrStudioModuleActionFilter(IAppBuilderProvider provider)
		{
			_provider = provider;
		}

		/// <summary>
		/// Import and delete each map directly to a single filter type, with no add/remove pairing.
		/// </summary>
		public IModuleActionFilter GetImportFileFilter(ImportActionInfo importOperationActionElement)
		{
			return new ImportActionFilter(importOperationActionElement);
		}

		public IModuleActionFilter GetDeleteFileFilter(DeleteActionInfo deleteOperationActionElement)
		{
			return new DeleteActionFilter(deleteOperationActionElement);
		}

		/// <summary>
		/// The method name says IncludePath, but it takes AddIncludeActionInfo, the same type
		/// GetAddIncludeExecutor receives in the executor factory.
		/// </summary>
		public IModuleActionFilter GetAddIncludePathFilter(AddIncludeActionInfo addIncludeOperationActionElement)
		{
			return new AddIncludeActionFilter(addIncludeOperationActionElement);
		}

		public IModuleActionFilter GetRemoveIncludePathFilter(RemoveIncludeActionInfo removeIncludeOperationActionElement)
		{
			return new RemoveIncludeActionFilter(removeIncludeOperationActionElement);
		}

		public IModuleActionFilter GetAddDefineSymbolActionFilter(AddDefineSymbolActionInfo addDefineSymbolActionInfo)
		{
			return new AddDefineSymbolActionFilter(addDefineSymbolActionInfo);
		}

		public IModuleActionFilter GetRemoveDefineSymbolActionFilter(RemoveDefineSymbolActionInfo removeDefineSymbolActionInfo)
		{
			return new RemoveDefineSymbolActionFilter(removeDefineSymbolActionInfo);
		}

		/// <summary>
		/// The filter type names here use the singular "Flag", matching the info types, unlike the
		/// executor classes.
		/// </summary>
		public IModuleActionFilter GetAddAssemblerFlagActionFilter(AddAssemblerFlagActionInfo addAssemblerFlagActionInfo)
		{
			return new AddAssemblerFlagActionFilter(addAssemblerFlagActionInfo);
		}

		public IModuleActionFilter GetRemoveAssemblerFlagActionFilter(RemoveAssemblerFlagActionInfo removeAssemblerFlagActionInfo)
		{
			return new RemoveAssemblerFlagActionFilter(removeAssemblerFlagActionInfo);
		}
	}
}
