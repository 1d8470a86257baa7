/*
 * Maps each kind of ASF module action description to the executor class that carries it out for
 * AVR Studio projects. Every Get method builds a new executor around the action info it receives.
 * Callers therefore get a fresh instance on each call, and nothing is cached or shared between
 * calls. The provider is taken in the constructor and kept in a field.
 */
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Remove;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Providers
{
	public class AvrStudioModuleActionExecutor : IAppBuilderActionExecutors
	{
		private IAppBuilderProvider _provider;

		public AvrStudioModuleActionExecutor(IAppBuilderProvider provider)
		{
			_provider = provider;
		}

		/// <summary>
		/// No null check is made here. Whatever the caller passes, including null, goes straight to
		/// the executor's constructor, and the same holds for every factory method below.
		/// </summary>
		public IModuleActionExecutor GetAddIncludeExecutor(AddIncludeActionInfo includeElement)
		{
			return new AddIncludeActionExecutor(includeElement);
		}

		public IModuleActionExecutor GetAddLibraryExecutor(AddLibraryActionInfo addLibraryElement)
		{
			return new AddLibraryActionExecutor(addLibraryElement);
		}

		public IModuleActionExecutor GetAddLibraryPathExecutor(AddLibraryPathActionInfo addLibraryPathElement)
		{
			return new AddLibraryPathActionExecutor(addLibraryPathElement);
		}

		/// <summary>
		/// This builds an AddDefineActionExecutor, the add-side counterpart of
		/// RemoveDefineActionExecutor from GetRemoveDefineSymbolExecutor.
		/// </summary>
		public IModuleActionExecutor GetDefineSymbolExecutor(AddDefineSymbolActionInfo defineSymbolElement)
		{
			return new AddDefineActionExecutor(defineSymbolElement);
		}

		/// <summary>
		/// The method name says post-build command, but it takes an AddBuildEventsActionInfo and
		/// builds an AddBuildEventsActionExecutor. Its remove-side counterpart uses the separate
		/// RemovePostBuildCmdActionInfo type.
		/// </summary>
		public IModuleActionExecutor GetAddPostBuildCmdExecutor(AddBuildEventsActionInfo addBuildEventsActionElement)
		{
			return new AddBuildEventsActionExecutor(addBuildEventsActionElement);
		}

		public IModuleActionExecutor GetDeleteFileExecutor(DeleteActionInfo deleteActionElement)
		{
			return new DeleteActionExecutor(deleteActionElement);
		}

		public IModuleActionExecutor GetImportFileExecutor(ImportActionInfo importActionElement)
		{
			return new ImportActionExecutor(importActionElement);
		}

		public IModuleActionExecutor GetRemoveDefineSymbolExecutor(RemoveDefineSymbolActionInfo removeDefineSymbolActionElement)
		{
			return new RemoveDefineActionExecutor(removeDefineSymbolActionElement);
		}

		public IModuleActionExecutor GetRemoveIncludeExecutor(RemoveIncludeActionInfo removeIncludeActionElement)
		{
			return new RemoveIncludeActionExecutor(removeIncludeActionElement);
		}

		public IModuleActionExecutor GetRemoveLibraryExecutor(RemoveLibraryActionInfo removeLibraryActionElement)
		{
			return new RemoveLibraryActionExecutor(removeLibraryActionElement);
		}

		public IModuleActionExecutor GetRemoveLibraryPathExecutor(RemoveLibraryPathActionInfo removeLibraryPathActionElement)
		{
			return new RemoveLibraryPathActionExecutor(removeLibraryPathActionElement);
		}

		public IModuleActionExecutor GetRemovePostBuildCmdExecutor(RemovePostBuildCmdActionInfo removePostBuildCmdActionInfo)
		{
			return new RemovePostBuildCmdActionExecutor(removePostBuildCmdActionInfo);
		}
		/// <summary>
		/// The device series, ASF header and property setter actions have only this one executor
		/// each, with no remove counterpart in this factory.
		/// </summary>
		public IModuleActionExecutor GetDeviceSeriesActionExecutor(DeviceSeriesActionInfo deviceSeriesActionInfo)
		{
			return new DeviceSeriesActionExecutor(deviceSeriesActionInfo);
		}

		public IModuleActionExecutor GetAddAsfHeaderActionExecutor(AddAsfHeaderActionInfo addAsfHeaderActionInfo)
		{
			return new AddAsfHeaderActionExecutor(addAsfHeaderActionInfo);
		}

		public IModuleActionExecutor GetPropertySetterActionExecutor(PropertySetterActionInfo propertySetterActionInfo)
		{
			return new PropertySetterActionExecutor(propertySetterActionInfo);
		}

		/// <summary>
		/// The executor type names use the plural "Flags", while the info types use the singular
		/// "Flag". Keep both spellings when wiring a similar pair.
		/// </summary>
		public IModuleActionExecutor GetAddAssemblerFlagsActionExecutor(AddAssemblerFlagActionInfo addAssemblerFlagActionInfo)
		{
			return new AddAssemblerFlagsActionExecutor(addAssemblerFlagActionInfo);
		}

		public IModuleActionExecutor GetRemoveAssemblerFlagsActionExecutor(RemoveAssemblerFlagActionInfo removeAssemblerFlagActionInfo)
		{
			return new RemoveAssemblerFlagsActionExecutor(removeAssemblerFlagActionInfo);
		}
	}
}
