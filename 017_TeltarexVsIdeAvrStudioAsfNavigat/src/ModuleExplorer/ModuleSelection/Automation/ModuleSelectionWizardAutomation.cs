/*
 * Holds the outcome of module selection as plain settable state: the chosen module action items
 * and the IsModuleAddition flag. Nothing here fills or checks them.
 */
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Asf.Service.Interface;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Automation
{
    [global::Asf.Service.Interface.ExcludeFromCoverage]
    public class ModuleSelectionWizardAutomation : IModuleSelectionWizardAutomation, IAsfWizardAutomation
    {
        public ModuleSelectionWizardAutomation()
        {
        }

        #region IAsfWizardAutomation Members

        public IList<ModuleActionItem> SelectedWizardOptions { get; set; }

        public bool IsModuleAddition { get; set; }

        #endregion
    }
}
