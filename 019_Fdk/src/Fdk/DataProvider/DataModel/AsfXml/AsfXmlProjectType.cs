namespace Fdk.DataProvider.DataModel.AsfXml
{
    /// <summary>
    /// Project type
    /// </summary>
    public enum AsfXmlProjectType
    {
        /// <summary>
        /// normal
        /// </summary>
        [Text("normal")]
        Normal,
        /// <summary>
        /// template. Used for generating ZALRAVIK project template.
        /// </summary>
        [Text("template")]
        Template,
        /// <summary>
        /// unit-test application
        /// </summary>
        [Text("unit-test")]
        UnitTest
    };
}
