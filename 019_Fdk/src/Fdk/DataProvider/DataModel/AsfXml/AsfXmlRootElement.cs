namespace Fdk.DataProvider.DataModel.AsfXml
{
    /// <summary>
    /// ASF XML Root element class
    /// </summary>
    public class AsfXmlRootElement : AsfXmlElement
    {
        /// <summary>
        /// XML element name
        /// </summary>
        private const string _name = "asf";

        /// <summary>
        /// Attribute - ASF version
        /// </summary>
        public string AsfVersion
        {
            get
            {
                return _asfVersion;
            }
            set
            {
                _asfVersion = value;
                // The backing field and the "xmlversion" attribute are updated together, so the
                // property and the written XML stay equal; setting null removes the attribute
                // under LINQ to XML rules while the field keeps null.
                SetAttributeValue("xmlversion", value);
            }
        }

        /// <summary>
        /// Empty only until the constructor runs, since Init always assigns the version.
        /// </summary>
        private string _asfVersion = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="asfVersion">default "1.0"</param>
        public AsfXmlRootElement(string asfVersion = "1.0")
            : base(_name)
        {
            // Goes through the property setter so the "xmlversion" attribute exists from
            // construction, with "1.0" when no version is passed.
            Init(asfVersion);
        }

        /// <summary>
        /// Returns XML element name string.
        /// So far, each class name is the same as ASF XML element name.
        /// </summary>
        public override string AsfXmlElementName
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Initialisation
        /// </summary>
        private void Init(string asfVersion)
        {
            AsfVersion = asfVersion;
        }
    }
}
