// Stand-in for the IDE (Teltarex Studio host): a processor (core) of a device.
namespace Teltarex.Studio.Services.Device
{
    public interface IProcessor
    {
        string Name { get; }

        string Core { get; }

        string Vendor { get; }

        string Fpu { get; }

        string Mpu { get; }

        string Endian { get; }
    }
}
