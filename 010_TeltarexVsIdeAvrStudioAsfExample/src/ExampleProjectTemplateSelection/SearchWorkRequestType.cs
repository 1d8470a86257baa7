namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    /// <summary>
    /// Search request type.
    /// </summary>
    internal enum SearchWorkRequestType
    {
        /// <summary>
        /// Start search work.
        /// </summary>
        StartSearch,

        /// <summary>
        /// Reset search text.
        /// </summary>
        ResetSearch
    }
}
