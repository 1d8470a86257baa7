/*
 * A require-external XML element with idref and eidref attributes. Each setter keeps its field and
 * its attribute in step.
 */
namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlExternalRequireElement : AsfXmlElement
    {
        #region constants
        private const string _name = AsfXmlConstants.RequireExternal;
        #endregion

        private string _eidref = string.Empty;
        private string _idref = string.Empty;

        #region Properties
        public string EidRef
        {
            get { return _eidref; }
            set
            {
                _eidref = value;
                SetAttributeValue(AsfXmlConstants.EidRef, _eidref);
            }
        }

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
        #region Constructors
        public AsfXmlExternalRequireElement(string idRef,string eidRef):base(_name)
        {
            IdRef = idRef;
            // Everything from the first # onward is cut from the id reference, so abc#2 becomes
            // abc, and the attribute is rewritten with the shortened text. idRef must not be null,
            // because Contains is called on it.
            if(IdRef.Contains("#"))
            {
                IdRef = IdRef.Substring(0, IdRef.IndexOf('#'));
            }
            EidRef = eidRef;
        }
        #endregion
    }
}
