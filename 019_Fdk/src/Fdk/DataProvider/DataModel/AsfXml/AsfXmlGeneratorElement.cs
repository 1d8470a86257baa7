/*
 * A generator XML element whose value attribute carries the generator text passed to the
 * constructor. GeneratorValue keeps the field and the attribute in step, and null removes the
 * attribute.
 */
namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlGeneratorElement : AsfXmlElement
    {
        #region constants
        private const string _name = AsfXmlConstants.Generator;
        #endregion

        private string _generator = string.Empty;

        public string GeneratorValue
        {
            get { return _generator; }
            set
            {
                _generator = value;
                SetAttributeValue(AsfXmlConstants.Value, value);
            }
        }

        public override string AsfXmlElementName
        {
            get { return _name; }
        }

        public AsfXmlGeneratorElement(string generator) : base(_name)
        {
            GeneratorValue = generator;
        }
    }
}
