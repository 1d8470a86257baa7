/*
 * Pairs a ModuleInfo with a settable flag saying whether that module may be taken out of the
 * current selection.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    public class ModuleInfoWithSelectionStatus
    {
        public ModuleInfoWithSelectionStatus(ModuleInfo moduleInfo, bool canRemoveFromSelection)
        {
            this.ModuleInfo = moduleInfo;
            this.CanRemoveFromSelection = canRemoveFromSelection;
        }

        public ModuleInfo ModuleInfo { get; private set; }

        public bool CanRemoveFromSelection { get; set; }
    }
}
