/*
 * Supplies the AVR Studio 5 IAppBuilderProvider. It hands out one action-executor factory and one
 * action-filter factory, both built once for each provider instance.
 */
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using EnvDTE;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Providers
{
	public class AvrStudioAppBuilderProvider : IAppBuilderProvider
	{
		private AvrStudioModuleActionExecutor _AvrStudioModuleActionExecutor;
		private AvrStudioModuleActionFilter _AvrStudioModuleActionFilter;

		public AvrStudioAppBuilderProvider()
		{
			 // Both factories get a reference back to this provider. They are created eagerly, so
			 // the properties below always return the same two instances.
			 _AvrStudioModuleActionExecutor = new AvrStudioModuleActionExecutor(this);
			 _AvrStudioModuleActionFilter = new AvrStudioModuleActionFilter(this);
		}

		public IAppBuilderActionExecutors ActionExecutors
		{
			get { return _AvrStudioModuleActionExecutor; }
		}

		public IAppBuilderActionFilters ActionFilters
		{
			get { return _AvrStudioModuleActionFilter; }
		}

		public string ProviderType
		{
			// ProviderType and Name both return the enum member's name, so the two strings are
			// always equal.
			get { return AppBuilderProviderType.AvrStudio5.ToString(); }
		}

		public string Name
		{
			get { return AppBuilderProviderType.AvrStudio5.ToString(); }
		}
	}
}
