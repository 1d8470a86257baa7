/*
 * Carries a list of module ids as event data; the list reference is stored as given, not copied.
 */
using System;
using System.Collections.Generic;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DataModel
{
    public class ModuleSelectionChangedEventArgs : EventArgs
    {
        public ModuleSelectionChangedEventArgs(IList<string> moduleIds)
        {
            ModuleIds = moduleIds;
        }

        public IList<string> ModuleIds { get; private set; }
    }
}
