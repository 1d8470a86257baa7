namespace Fdk.DataProvider.DataModel.AsfXml
{
    /// <summary>
    /// Build SubType
    /// </summary>
    public enum AsfXmlBuildSubType
    {
        /// <summary>
        /// attribute does not exist
        /// </summary>
        [Text("")]
        None,

        /// <summary>
        /// type file
        /// </summary>
        [Text("file")]
        File,

        /// <summary>
        /// type directory
        /// </summary>
        [Text("directory")]
        Directory,

        /// <summary>
        /// type user-file
        /// </summary>
        [Text("user-file")]
        UserFile,

        /// <summary>
        /// type license
        /// </summary>
        [Text("license")]
        License,

        /// <summary>
        /// type api
        /// </summary>
        [Text("api")]
        Api,

        /// <summary>
        /// type path
        /// </summary>
        [Text("path")]
        Path,

        /// <summary>
        /// type user
        /// </summary>
        [Text("user")]
        User,

        /// <summary>
        /// type script
        /// </summary>
        [Text("script")]
        Script,

        /// <summary>
        /// type compiler
        /// </summary>
        [Text("compiler")]
        Compiler,

        /// <summary>
        /// type help-page
        /// </summary>
        [Text("module-help-page")]
        Help,
    }
}
