/*
 * Base for the ASF XML element classes. It is an XElement, so each subclass is itself part of the
 * XML tree, and each subclass reports its element name through AsfXmlElementName.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Fdk.DataProvider.DataModel.AsfXml
{
    public abstract class AsfXmlElement : XElement, IAsfXmlElement
    {
        #region Ctor

        protected AsfXmlElement(XName name):base(name)
        {

        }

        protected AsfXmlElement(XName xName, object content) : base(xName, content)
        {

        }

        protected AsfXmlElement(XName xName, params object[] content) : base(xName, content)
        {
        }

        protected AsfXmlElement(AsfXmlElement asfXmlElement) : base(asfXmlElement)
        {
           
        }
        #endregion

        #region Properties

        public abstract string AsfXmlElementName { get;}
        #endregion


        /// <summary>
        /// A null or empty list adds nothing. Otherwise each item is appended as content in list
        /// order.
        /// </summary>
        public void Add(IList<IAsfXmlElement> asfXmlElements)
        {
            if (asfXmlElements != null && asfXmlElements.Count > 0)
            {
                foreach (IAsfXmlElement element in asfXmlElements)
                {
                    base.Add(element);
                }
            }
        }
    }
}
