/*
 * A config XML element with name and value attributes. Each setter keeps its field and its
 * attribute in step, and a null value removes the attribute.
 */
namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlConfigElement : AsfXmlElement
    {
        private const string _name = AsfXmlConstants.Config;
        private string _configName = string.Empty;
        private string _configValue = string.Empty;


        #region Properties
        public string ConfigName
        {
            get { return _configName; }
            set
            {
                _configName = value;
                SetAttributeValue(AsfXmlConstants.Name, value);
            }
        }

        public string ConfigValue
        {
            get { return _configValue; }
            set
            {
                _configValue = value;
                SetAttributeValue(AsfXmlConstants.Value, value);
            }
        }

        public override string AsfXmlElementName
        {
            get { return _name; }
        }
        #endregion

        #region Constructor
        public AsfXmlConfigElement(string name, string value) : base(_name)
        {
            // Name is set first, so the attributes appear as name, then value.
            ConfigName = name;
            ConfigValue = value;
        }
        #endregion
    }
}
