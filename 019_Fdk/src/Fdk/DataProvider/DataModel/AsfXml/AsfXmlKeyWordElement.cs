/*
 * A keyword XML element that carries one word in its value attribute. Info elements take a list of
 * these as children, and KeyWordValue keeps the field and the attribute in step.
 */
namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlKeyWordElement : AsfXmlElement
    {
        #region Constants

        private const string _name = AsfXmlConstants.KeyWord;
        #endregion

        private string _value = string.Empty;
        #region Properties

        public string KeyWordValue
        {
            get { return _value; }
            set
            {
                _value = value;
                SetAttributeValue(AsfXmlConstants.Value, value);
            }
        }

        public override string AsfXmlElementName
        {
            get { return _name; }
        }
        #endregion
        #region Constructor
        public AsfXmlKeyWordElement(string value) : base(_name)
        {
            KeyWordValue = value;
        }
        #endregion
    }
}
