namespace Fdk.DataProvider.DataModel.AsfXml
{
    /// <summary>
    /// ASF Xml Toolchain Config Element class
    /// </summary>
    public class AsfXmlToolchainConfigElement : AsfXmlToolchainElement
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AsfXmlToolchainConfigElement() : base("toolchain-config")
        {
        }
    }
}
