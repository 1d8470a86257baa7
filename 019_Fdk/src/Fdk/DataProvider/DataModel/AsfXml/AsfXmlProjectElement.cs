/*
 * A project XML element with id, caption and type attributes and one device-support child for the
 * MCU passed in. The constructor replaces the placeholder caption and the default type with its
 * arguments, and type falls back to Normal when it is omitted. The MCU is not exposed as a
 * property; it lives only in that child.
 */
using System.Collections.Generic;

namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlProjectElement : AsfXmlElement
    {
        #region Constants
        private const string _name = AsfXmlConstants.Project;
        #endregion

        private string _id = string.Empty;
        private string _caption = "Enter Caption";
        private AsfXmlProjectType _type = AsfXmlProjectType.Normal;


        #region Properties
        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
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

        public AsfXmlProjectType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                SetAttributeValue(AsfXmlConstants.Type, _type.GetText());
            }
        }

        public override string AsfXmlElementName
        {
            get { return _name; }
        }
        #endregion
        #region Ctor
        public AsfXmlProjectElement(string id, string caption, string mcu, AsfXmlProjectType type = AsfXmlProjectType.Normal)
            : base(_name)
        {
            Init(id, caption, type);
            // The child is added after Init, so the id, caption and type attributes are already
            // set when the device-support element is appended.
            AsfXmlDeviceSupportElement supportElement = new AsfXmlDeviceSupportElement(mcu);
            Add(new List<IAsfXmlElement> { supportElement });
        }
        #endregion

        #region Methods
        private void Init(string id, string caption, AsfXmlProjectType type)
        {
            Id = id;
            Caption = caption;
            Type = type;
        }
        #endregion
    }
}
