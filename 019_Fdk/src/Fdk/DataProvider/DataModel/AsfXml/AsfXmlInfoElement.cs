/*
 * An info XML element with type and value attributes, where the value comes from Category, plus
 * optional keyword children.
 */
using System.Collections.Generic;

namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlInfoElement : AsfXmlElement
    {
        #region constants
        private const string _name = AsfXmlConstants.Info;
        #endregion

        private string _type = string.Empty;
        private string _value = string.Empty;
        private List<IAsfXmlElement> _keyWordElements = new List<IAsfXmlElement>();

        #region Properties

        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                SetAttributeValue(AsfXmlConstants.Type, _type);
            }
        }

        public string Category
        {
            get { return _value; }
            set
            {
                _value = value;
                SetAttributeValue(AsfXmlConstants.Value, value);
            }
        }

        public List<IAsfXmlElement> KeyWordElements
        {
            get
            {
                return _keyWordElements;
            }
            set
            {
                // The setter replaces the list but only appends its items as children, so keywords
                // added earlier stay in the XML. A null list is stored but adds nothing. Items
                // added to the returned list afterwards do not become children.
                _keyWordElements = value;
                Add(value);
            }
        }

        public override string AsfXmlElementName
        {
            get { return _name; }
        }
        #endregion

        #region Constructors
        public AsfXmlInfoElement(string type, string category, List<IAsfXmlElement> keyWordElements) : base(_name)
        {
            #region Info element properties
            // Type is set before Category, so the attributes appear as type, then value.
            Type = type;
            Category = category;
            KeyWordElements = keyWordElements;
            #endregion
        }

        /// <summary>
        /// This overload adds no keyword children and leaves KeyWordElements as an empty list.
        /// </summary>
        public AsfXmlInfoElement(string type, string category) : base(_name)
        {
            #region Info element properties
            Type = type;
            Category = category;
            #endregion
        }
        #endregion
    }
}
