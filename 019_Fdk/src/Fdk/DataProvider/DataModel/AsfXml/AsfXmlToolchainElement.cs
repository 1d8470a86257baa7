namespace Fdk.DataProvider.DataModel.AsfXml
{
    /// <summary>
    /// ASF Xml Toolchain Element Abstract class
    /// </summary>
    public abstract class AsfXmlToolchainElement : AsfXmlElement
    {
        private string _configName;
        private string _configValue;
        private string _toolchain;

        /// <summary>
        /// Protected so only subclasses choose the element name; the three attributes start unset
        /// until a setter runs.
        /// </summary>
        protected AsfXmlToolchainElement(System.Xml.Linq.XName name) : base(name)
        {
        }

        /// <summary>
        /// Returns XML element name string.
        /// So far, each class name is the same as ASF XML element name.
        /// </summary>
        public override string AsfXmlElementName
        {
            get
            {
                // The element name comes from the subclass constructor, so one property serves
                // both "toolchain-config" and "toolchain-config-list".
                return Name.ToString();
            }
        }

        /// <summary>
        /// ConfigName Attrubute
        /// </summary>
        public string ConfigName
        {
            get
            {
                return _configName;
            }
            set
            {
                _configName = value;
                // Each setter keeps its field and its XML attribute in step; a null value removes
                // the attribute but the getter then returns null.
                SetAttributeValue("name", _configName);
            }
        }

        /// <summary>
        /// ConfigValue Attribute
        /// </summary>
        public string ConfigValue
        {
            get
            {
                return _configValue;
            }
            set
            {
                _configValue = value;
                SetAttributeValue("value", _configValue);
            }
        }

        /// <summary>
        /// Toolchain Attribute
        /// </summary>
        public string Toolchain
        {
            get
            {
                return _toolchain;
            }
            set
            {
                _toolchain = value;
                SetAttributeValue("toolchain", _toolchain);
            }
        }
    }
}
