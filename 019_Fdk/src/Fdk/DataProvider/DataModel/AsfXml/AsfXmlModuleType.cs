namespace Fdk.DataProvider.DataModel.AsfXml
{
    /// <summary>
    /// Module types
    /// </summary>
    public enum AsfXmlModuleType
    {
        /// <summary>
        /// no type
        /// </summary>
        [Text("")]
        None,
        /// <summary>
        /// type driver
        /// </summary>
        [Text("driver")]
        Driver,
        /// <summary>
        /// type component
        /// </summary>
        [Text("component")]
        Component,
        /// <summary>
        /// type service
        /// </summary>
        [Text("service")]
        Service,
        /// <summary>
        /// type library
        /// </summary>
        [Text("library")]
        Library,
        /// <summary>
        /// type application
        /// </summary>
        [Text("application")]
        Application,
        /// <summary>
        /// type meta
        /// </summary>
        [Text("meta")]
        Meta,
        /// <summary>
        /// type build-specific
        /// </summary>
        [Text("build-specific")]
        BuildSpecific,
    };
}
