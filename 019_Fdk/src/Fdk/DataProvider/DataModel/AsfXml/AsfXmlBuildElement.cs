/*
 * Represents a build entry as an XML element named build whose attributes mirror its properties.
 * Each setter stores the value in a field and then writes the matching attribute, so the field and
 * the XML stay in step. The two enum properties remove their attribute when set to None instead of
 * writing it. The constructor sets only type and value, so name, subtype and toolchain have no
 * attributes until they are assigned.
 */
using System;

namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlBuildElement : AsfXmlElement
    {
        private const string _name = AsfXmlConstants.Build;

        private string _buildValue = string.Empty;
        private AsfXmlBuildType _buildType = AsfXmlBuildType.None;
        private AsfXmlBuildSubType _buildSubType = AsfXmlBuildSubType.None;
        private string _buildName = string.Empty;
        private string _toolchain = string.Empty;

        #region Properties
        public AsfXmlBuildType BuildType
        {
            get { return _buildType; }
            set
            {
                _buildType = value;
                if (_buildType == AsfXmlBuildType.None)
                {
                    // Passing null to SetAttributeValue removes the attribute, so a None type
                    // leaves no type attribute in the output.
                    SetAttributeValue(AsfXmlConstants.Type, null);
                }
                else
                {
                    SetAttributeValue(AsfXmlConstants.Type, _buildType.GetText());
                }
            }
        }

        public AsfXmlBuildSubType BuildSubType
        {
            get { return _buildSubType; }
            set
            {
                _buildSubType = value;
                if (_buildSubType == AsfXmlBuildSubType.None)
                {
                    SetAttributeValue(AsfXmlConstants.Subtype, null);
                }
                else
                {
                    SetAttributeValue(AsfXmlConstants.Subtype, _buildSubType.GetText());
                }
            }
        }

        public string BuildName
        {
            get { return _buildName; }
            set
            {
                _buildName = value;
                // A null name removes the attribute, while the field becomes null.
                SetAttributeValue(AsfXmlConstants.Name, value);
            }
        }

        public string BuildValue
        {
            get { return _buildValue; }
            set
            {
                _buildValue = value;
                SetAttributeValue(AsfXmlConstants.Value, value);
            }
        }

        public string Toolchain
        {
            get { return _toolchain; }
            set
            {
                _toolchain = value;
                SetAttributeValue(AsfXmlConstants.Toolchain, value);
            }
        }

        public override string AsfXmlElementName
        {
            get { return _name; }
        }
        #endregion

        public AsfXmlBuildElement(AsfXmlBuildType type, string value)
            : base(_name)
        {
            Init(type, value);
        }

        #region Methods
        private void Init(AsfXmlBuildType type, string value)
        {
            BuildType = type;
            BuildValue = value;
        }

        /// <summary>
        /// Compares the XElement name and all five property fields, not the XML text. For example,
        /// two elements built with the same type and value are equal until one of them gets a
        /// different Toolchain.
        /// </summary>
        public override bool Equals(object obj)
        {
            var buildElement = obj as AsfXmlBuildElement;
            if (buildElement == null)
            {
                return false;
            }

            return Name == buildElement.Name && BuildName == buildElement.BuildName && BuildType == buildElement.BuildType && BuildSubType == buildElement.BuildSubType && BuildValue == buildElement.BuildValue && Toolchain == buildElement.Toolchain;
        }
        #endregion
    }
}
