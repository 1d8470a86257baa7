/*
 * Describes one kit (id, name, image and web links) as read from the kit XML. Clone returns a
 * shallow copy, which is still independent here because every member is an immutable string.
 */
using Asf.Service.Interface.KitInfo;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.KitInformation
{
    public class KitInfo : IKitInfo
    {
        #region IKitInfo Members

        public string Id { get; set; }
        
        public string KitName { get; set; }
        
        public string KitImageUrl { get; set; }

        public string KitInfoWebPageUrl { get; set; }

        public string BuyKitWebPageUrl { get; set; }

        public string DeviceSeriesImageUrl { get; set; }
        
        #endregion

        public KitInfo Clone()
        {
            return MemberwiseClone() as KitInfo;
        }
    }
}
