/*
 * Carries one ModuleInfo as event data, fixed at construction and read-only afterward; null is
 * stored as given.
 */
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using System;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DataModel
{
    public class ModuleInfoEventArgs : EventArgs
    {
        public ModuleInfoEventArgs(ModuleInfo moduleInfo)
        {
            ModuleInfo = moduleInfo;
        }

        public ModuleInfo ModuleInfo { get; private set; }
    }
}
