/*
 * Plain flags and an action type that PostProjectActionFactory reads to pick which post-project
 * actions to create.
 */
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.PostProjectAction
{
    public class PostProjectActionState
    {
        public bool IsUpdatingLinkerScriptsRequired;
        public bool IsUpdatingArmSam4LDeviceRequired;
        public ModuleSelectionActionType ActionType;
    }
}
