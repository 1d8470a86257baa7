// Stand-in for the IDE (Teltarex Studio host): a memory segment of an address space.
namespace Teltarex.Studio.Services.Device
{
    public interface IMemorySegment
    {
        string Type { get; }

        string Name { get; }

        ulong Start { get; }

        ulong Size { get; }

        bool IsExternal { get; }
    }
}
