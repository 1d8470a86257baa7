// Stand-in for the IDE (Teltarex Studio host): the device service's memory segment helpers.
namespace Teltarex.VsIde.AvrStudio.Services.DeviceService
{
    public static class MemorySegmentUtils
    {
        public static string GetValidMemorySegmentType(string name)
        {
            return AddressSpaceMapper.GetValidMemorySegmentType(name);
        }
    }
}
