/*
 * Writes the device and device series named in the action info into the AVR project's properties.
 * Execute takes the DTE project's Object as an AvrProjectNode and sets "avrdevice" and then
 * "avrdeviceseries". Any failure is rethrown wrapped in a formatted resource message.
 */
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using Teltarex.VsIde.AvrStudio.Project.Management;
using System;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors
{
    public class DeviceSeriesActionExecutor : ModuleActionExecutor
    {

        private readonly DeviceSeriesActionInfo _deviceSeriesActionInfo = null;
        public DeviceSeriesActionExecutor(DeviceSeriesActionInfo deviceSeriesActionInfo)
        {
            _deviceSeriesActionInfo = deviceSeriesActionInfo;
        }
        public override void Execute(object projectObject)
        {
            try
            {
                // The as cast yields null when Object is not an AvrProjectNode; the next call then
                // throws, and the catch wraps that exception.
                var project = ((EnvDTE.Project)projectObject).Object as AvrProjectNode;
                project.SetProjectProperty("avrdevice", _deviceSeriesActionInfo.Device);
                project.SetProjectProperty("avrdeviceseries", _deviceSeriesActionInfo.DeviceSeries);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Resources.AddLibrarySearchPathOperationFailed,ex.Message),ex.InnerException);
            }	
        }
    }
}
