/*
 * Builds a board XML element whose id, caption and vendor attributes follow the matching
 * properties. The MCU is not written as an attribute. The constructor stores it in Mcu and adds a
 * device-support child that carries it in its value attribute. Assigning Mcu later changes only
 * the field and leaves that child as it was.
 */
using System.Collections.Generic;

namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlBoardElement : AsfXmlElement
    {
        #region Constants
        private const string _name = AsfXmlConstants.Board;
        #endregion

        private string _boardId = string.Empty;
        private string _caption = string.Empty;
        private string _mcu = string.Empty;
        private string _vendor = string.Empty;


        #region Properties
        public string BoardId
        {
            get { return _boardId; }
            set
            {
                _boardId = value;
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

        public string Mcu
        {
            get { return _mcu; }
            set
            {
                _mcu = value;
            }
        }

        public string Vendor
        {
            get
            {
                return _vendor;
            }
            set
            {
                _vendor = value;
                SetAttributeValue(AsfXmlConstants.Vendor, value);
            }
        }

        public override string AsfXmlElementName
        {
            get { return _name; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The vendor argument is applied only when it is not empty, so no empty vendor attribute is written from here.
        /// </summary>
        public AsfXmlBoardElement(string boardId, string caption, string mcu, string vendor = "")
            : base(_name)
        {
            #region Set Board Element properties
            // Attributes are added in this order, so the output reads id, caption, then vendor
            // when one is given.
            BoardId = boardId;
            Caption = caption;
            Mcu = mcu;
            if (!string.IsNullOrEmpty(vendor))
                Vendor = vendor;
            #endregion

            AsfXmlDeviceSupportElement supportElement = new AsfXmlDeviceSupportElement(mcu);
            // The constructor adds exactly one device-support child for each board.
            Add(new List<IAsfXmlElement> { supportElement });
        }
        #endregion

    }
}
