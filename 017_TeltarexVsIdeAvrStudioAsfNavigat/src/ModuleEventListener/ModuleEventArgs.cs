/*
 * Event payloads: module events carry the kind plus the affected project and its name, while
 * build/debug events carry only the kind.
 */
using System;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleEventListener
{
    public class ModuleEventArgs : EventArgs
    {
        public ModuleEventType EventType { get; set; }
        public AsfProject Project { get; set; }
        public string ProjectName { get; set; }

    }

    public class BuildDebugEventArgs : EventArgs
    {
        public BuildDebugEventType EventType { get; set; }
    }
}
