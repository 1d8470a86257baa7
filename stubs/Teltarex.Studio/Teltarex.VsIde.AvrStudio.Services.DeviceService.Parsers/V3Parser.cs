// Stand-in for the IDE (Teltarex Studio host): the device service's parser of device description files. The host's device database
// is not rebuilt: peripherals come from whoever builds the device.
namespace Teltarex.VsIde.AvrStudio.Services.DeviceService.Parsers
{
    using Teltarex.Studio.Services.Device;

    public static class V3Parser
    {
        public static void ParseAdvanced(IDevice device)
        {
        }
    }
}
