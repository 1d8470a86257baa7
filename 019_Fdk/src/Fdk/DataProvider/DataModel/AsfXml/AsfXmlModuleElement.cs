/*
 * A module XML element with id, caption and type attributes, where type is the text that GetText
 * returns for an AsfXmlModuleType. Each setter updates its field before writing the attribute.
 */
namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlModuleElement : AsfXmlElement
    {
        #region Constants

        private const string _name = AsfXmlConstants.Module;
        #endregion

        private string _moudleId = string.Empty;
        private string _caption = string.Empty;
        private AsfXmlModuleType _moduleType = AsfXmlModuleType.None;


        #region Properties

        public string MoudleId
        {
            get { return _moudleId; }
            set
            {
                _moudleId = value;
                SetAttributeValue(AsfXmlConstants.Id, value);
            }
        }

        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                SetAttributeValue(AsfXmlConstants.Caption, value);
            }
        }

        public AsfXmlModuleType ModuleType
        {
            get { return _moduleType; }
            set
            {
                _moduleType = value;
                // Unlike the build element, every type value is written, None included, because
                // this setter never removes the attribute.
                SetAttributeValue(AsfXmlConstants.Type, _moduleType.GetText());
            }
        }

        public override string AsfXmlElementName
        {
            get { return _name; }
        }
        #endregion

        #region Constructor
        public AsfXmlModuleElement(string moduleId, AsfXmlModuleType moduleType, string caption) : base(_name)
        {
            // Setting id, caption, then type fixes the attribute order in that sequence.
            MoudleId = moduleId;
            Caption = caption;
            ModuleType = moduleType;
        }
        #endregion

    }
}
