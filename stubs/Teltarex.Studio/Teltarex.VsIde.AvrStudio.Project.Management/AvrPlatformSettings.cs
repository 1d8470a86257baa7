// Stand-in for the IDE (Teltarex Studio host): a project's device setting, raising DeviceNameChanged when it changes.
using System;

namespace Teltarex.VsIde.AvrStudio.Project.Management
{
    public class AvrPlatformSettings
    {
        private string _deviceName;

        public event EventHandler<DeviceNameChangedEventArgs> DeviceNameChanged;

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                if (value == _deviceName)
                {
                    return;
                }
                string old = _deviceName;
                _deviceName = value;
                DeviceNameChanged?.Invoke(this, new DeviceNameChangedEventArgs(old, value));
            }
        }
    }
}
