// Stand-in for the IDE (Teltarex Studio host): XML element helpers of the IDE's Utilities assembly.
namespace Teltarex.VsIde.AvrStudio.Utils
{
    using System;
    using System.Globalization;
    using System.Xml;
    using System.Xml.Linq;

    public static class XElementExtensions
    {
        /// <summary>The value of a required attribute; throws when the element lacks it.</summary>
        public static string AttributeValue(this XElement element, XName name)
        {
            XAttribute attribute = element.Attribute(name);
            if (attribute == null)
            {
                throw new XmlException(string.Format(CultureInfo.InvariantCulture, "Element '{0}' has no attribute '{1}'.", element.Name, name));
            }

            return attribute.Value;
        }

        public static T OptionalAttributeValue<T>(this XElement element, XName name, T defaultValue)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? defaultValue : (T)Convert.ChangeType(attribute.Value, typeof(T), CultureInfo.InvariantCulture);
        }

        public static T OptionalElementValue<T>(this XElement element, XName name, T defaultValue)
        {
            XElement child = element.Element(name);
            return child == null ? defaultValue : (T)Convert.ChangeType(child.Value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
