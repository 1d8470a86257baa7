using System;

namespace Fdk.DataProvider.DataModel.AsfXml
{
    /// <summary>
    /// Enumeration Text Attribute class
    /// </summary>
    public class TextAttribute : Attribute
    {
        /// <summary>
        /// Stored string
        /// </summary>
        protected string _text;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">text to represent enumeration member</param>
        public TextAttribute(string text)
        {
            // The text is the exact string written to or read from the XML, so changing it changes
            // the file format.
            _text = text;
        }

        /// <summary>
        /// Return text attribute value
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
        }
    }

    /// <summary>
    /// Enumeration helper class to get Text attribute value
    /// </summary>
    public static class EnumHelpers
    {
        /// <summary>
        /// Get the attribute of type T associated with given enum value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumVal"></param>
        /// <returns></returns>
        public static T GetAttributeOfType<T>(this Enum enumVal) where T : System.Attribute
        {
            // Throws IndexOutOfRangeException when the member has no attribute of type T, or when
            // the value is not a named member, for example a combined or out-of-range number.
            return (T)enumVal.GetType().GetMember(enumVal.ToString())[0].GetCustomAttributes(typeof(T), false)[0];
        }

        /// <summary>
        /// Return text attribute value assigned to given enum value
        /// T should be unique
        /// </summary>
        /// <param name="enumVal">enum value</param>
        /// <returns></returns>
        public static string GetText(this Enum enumVal)
        {
            // Every member of the build, subtype, module and project enums carries a Text
            // attribute; None maps to an empty string, which callers should treat as "attribute
            // absent".
            return enumVal.GetAttributeOfType<TextAttribute>().Text;
        }
    }
}
