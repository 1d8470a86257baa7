namespace Fdk.DataProvider.DataModel.AsfXml
{
    /// <summary>
    /// ASF XMl element interface
    /// </summary>
    public interface IAsfXmlElement
    {
        /// <summary>
        /// XML element name
        /// </summary>
        string AsfXmlElementName { get; }
    }
}
