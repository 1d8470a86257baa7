// Stand-in for the IDE (Teltarex Studio host): a programming/debugging interface of a device (ISP, JTAG, UPDI, ...).
namespace Teltarex.Studio.Services.Device
{
    public interface IToolDeviceInterface
    {
        string Name { get; }
    }
}
