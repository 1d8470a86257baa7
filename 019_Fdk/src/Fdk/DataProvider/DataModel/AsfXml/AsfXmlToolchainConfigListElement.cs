namespace Fdk.DataProvider.DataModel.AsfXml
{
    /// <summary>
    /// ASF Xml Toolchain ConfigList Element class
    /// </summary>
    public class AsfXmlToolchainConfigListElement : AsfXmlToolchainElement
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AsfXmlToolchainConfigListElement() : base("toolchain-config-list")
        {
        }
    }
}
