// Stand-in for the IDE (Teltarex Studio host): an address space of a device and its memory segments.
namespace Teltarex.Studio.Services.Device
{
    using System.Collections.Generic;

    public interface IAddressSpace
    {
        string Id { get; }

        IList<IMemorySegment> MemorySegments { get; }
    }
}
