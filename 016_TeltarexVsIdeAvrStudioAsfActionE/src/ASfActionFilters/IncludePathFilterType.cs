/*
 * Internal enum with two values, All and Any, for include path filters.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters
{
	internal enum IncludePathFilterType
	{
		All,
		Any,
	};
}
