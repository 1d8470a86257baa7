using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters
{
    /// <summary>
    /// It applies filter for various actions. using this object caller decides wheteher to call execute method on executor or not.
    /// </summary>
    public interface IModuleActionFilter
    {
        /// <summary>
        /// returns if action is to be included or not.
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="module">module</param>
        /// <param name="executionContext">execution context</param>
        /// <param name="excludeReason">if possible return the reason for excluding it</param>
        /// <returns>true if action is to included and false if it should to be excluded</returns>
        bool CanIncludeAction(object project, Module module, ModuleSelectionWizardExecutionContext executionContext, out string excludeReason);
    }
}
