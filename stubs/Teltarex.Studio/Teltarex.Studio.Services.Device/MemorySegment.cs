// Stand-in for the IDE (Teltarex Studio host): a memory segment as the device service builds it.
namespace Teltarex.Studio.Services.Device
{
    public class MemorySegment : IMemorySegment
    {
        public string Type { get; set; }

        public string Name { get; set; }

        public ulong Start { get; set; }

        public ulong Size { get; set; }

        public bool IsExternal { get; set; }
    }
}
