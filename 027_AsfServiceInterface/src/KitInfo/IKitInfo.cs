/*
 * Describes a launch kit for a device series, as returned by the service's GetKitInfo lookup.
 */
namespace Asf.Service.Interface.KitInfo
{
    public interface IKitInfo
    {
        string Id { get; }
        string KitName { get; }
        string KitImageUrl { get; }
        string KitInfoWebPageUrl { get; }
        string BuyKitWebPageUrl { get; }
        string DeviceSeriesImageUrl{ get; }

    }
}
