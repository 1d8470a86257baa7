// Stand-in for the IDE (Teltarex Studio host): a project's device name before and after a change.
using System;

namespace Teltarex.VsIde.AvrStudio.Project.Management
{
    public class DeviceNameChangedEventArgs : EventArgs
    {
        public DeviceNameChangedEventArgs(string oldDeviceName, string newDeviceName)
        {
            OldDeviceName = oldDeviceName;
            NewDeviceName = newDeviceName;
        }

        public string OldDeviceName { get; private set; }

        public string NewDeviceName { get; private set; }
    }
}
