/*
 * A require XML element that names one dependency through its idref attribute. Unlike the external
 * require element, the reference is written as given, with no cut at #.
 */
namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlRequireElement : AsfXmlElement
    {
        #region constants
        private const string _name = AsfXmlConstants.Require;
        #endregion

        private string _idref = string.Empty;

     


        #region Properties
        public string IdRef
        {
            get { return _idref; }
            set
            {
                _idref = value;
                SetAttributeValue(AsfXmlConstants.IdRef, _idref);
            }
        }

        public override string AsfXmlElementName
        {
            get { return _name; }
        }
        #endregion

        #region Constructor
        public AsfXmlRequireElement(string idref) : base(_name)
        {
            IdRef = idref;
        }
        #endregion
    }
}
