using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors
{
    /// <summary>
    /// interface which represents only include operation
    /// </summary>
    public interface IModuleActionExecutor
    {
        /// <summary>
        /// Executes the include action.
        /// </summary>
        void Execute(object project);
    }
}
