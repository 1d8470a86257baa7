// Stand-in for the IDE (Teltarex Studio host): which project got which new device.
using System;

namespace Teltarex.Studio.Services
{
    public class DeviceChangedEventArgs : EventArgs
    {
        public DeviceChangedEventArgs(IProjectHandle projectHandle, string newDevice)
        {
            ProjectHandle = projectHandle;
            NewDevice = newDevice;
        }

        public IProjectHandle ProjectHandle { get; private set; }

        public string NewDevice { get; private set; }
    }
}
