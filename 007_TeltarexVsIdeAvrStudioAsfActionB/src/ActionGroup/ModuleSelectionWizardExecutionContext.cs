using System.Collections.Generic;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup
{
    /// <summary>
    /// Holds the action groups used while the module selection wizard executes.
    /// </summary>
    public class ModuleSelectionWizardExecutionContext
    {
        /// <summary>
        /// Action groups that apply to the current selection.
        /// </summary>
        public IList<ModuleSelectionActionGroupInfo> ApplicableActionGroups { get; set; }

        /// <summary>
        /// Action groups as they were before any change.
        /// </summary>
        public IList<ModuleSelectionActionGroupInfo> UnalteredActionGroups { get; set; }

        /// <summary>
        /// Action groups that are finally executed.
        /// </summary>
        public IList<ModuleSelectionActionGroupInfo> FinalExecutionActionGroups { get; set; }
    }
}
