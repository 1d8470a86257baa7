namespace Fdk.DataProvider.DataModel.AsfXml
{
    /// <summary>
    /// Build Type
    /// </summary>
    public enum AsfXmlBuildType
    {
        /// <summary>
        /// attribute does not exist
        /// </summary>
        [Text("")]
        None,

        /// <summary>
        /// type include-path
        /// </summary>
        [Text("include-path")]
        IncludePath,

        /// <summary>
        /// type c-source
        /// </summary>
        [Text("c-source")]
        CSource,

        /// <summary>
        /// type asm-source
        /// </summary>
        [Text("asm-source")]
        AsmSource,

        /// <summary>
        /// type header-file
        /// </summary>
        [Text("header-file")]
        HeaderFile,

        /// <summary>
        /// type distribute
        /// </summary>
        [Text("distribute")]
        Distribute,

        /// <summary>
        /// type define
        /// </summary>
        [Text("define")]
        Define,

        /// <summary>
        /// type library
        /// </summary>
        [Text("library")]
        Library,

        /// <summary>
        /// type linker-config
        /// </summary>
        [Text("linker-config")]
        LinkerConfig,

        /// <summary>
        /// type offline-help
        /// </summary>
        [Text("offline-help")]
        OfflineHelp,

        /// <summary>
        /// type online-help
        /// </summary>
        [Text("online-help")]
        OnlineHelp,
    }
}
