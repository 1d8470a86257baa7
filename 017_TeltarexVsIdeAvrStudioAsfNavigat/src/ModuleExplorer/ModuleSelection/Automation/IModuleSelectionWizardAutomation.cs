using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Automation
{
    /// <summary>
    /// IModuleSelectionWizardAutomation is the code necessary to automatically interact with the module selection wizard
    /// </summary>
    public interface IModuleSelectionWizardAutomation : IAsfWizardAutomation
    {
        /// <summary>
        /// Gets or sets the list of selected <see cref="ModuleActionItem">ModuleActionItems</see>.
        /// </summary>
        IList<ModuleActionItem> SelectedWizardOptions { get; set; }

        /// <summary>
        /// Gets or sets the boolean indicating  whether this is module addition or module removal.
        /// </summary>
        bool IsModuleAddition { get; set; }
    }
}
