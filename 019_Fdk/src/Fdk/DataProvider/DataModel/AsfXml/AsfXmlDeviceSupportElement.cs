/*
 * A device-support XML element that holds one device name in its value attribute. Board and
 * project elements each add one of these for their MCU.
 */
namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlDeviceSupportElement : AsfXmlElement
    {
        #region constants
        private const string _name = AsfXmlConstants.DeviceSupport;
        #endregion

        private string _supportedDevice = string.Empty;

        public string SupportedDevice
        {
            get { return _supportedDevice; }
            set
            {
                _supportedDevice = value;
                SetAttributeValue(AsfXmlConstants.Value, value);
            }
        }

        public override string AsfXmlElementName
        {
            get { return _name; }
        }

        public AsfXmlDeviceSupportElement(string supportedDevice) : base(_name)
        {
            // A null device removes the value attribute.
            SupportedDevice = supportedDevice;
        }
    }
}
