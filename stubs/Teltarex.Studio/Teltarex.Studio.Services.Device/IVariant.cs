// Stand-in for the IDE (Teltarex Studio host): an orderable variant of a device.
namespace Teltarex.Studio.Services.Device
{
    public interface IVariant
    {
        string OrderCode { get; }
    }
}
