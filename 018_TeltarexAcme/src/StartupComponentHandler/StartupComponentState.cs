namespace Teltarex.Acme.StartupComponentHandler
{
    /// <summary>
    /// Compares the installed version of a startup component with the latest available.
    /// </summary>
    public enum StartupComponentState 
    {
        /// <summary>
        /// Component version is latest.
        /// </summary>
        ComponentVersionLatest,

        /// <summary>
        /// Component version is Not latest.
        /// </summary>
        ComponentVersionNotLatest,

        /// <summary>
        /// component version is not available
        /// </summary>
        ComponentVersionNotAvailable,

        /// <summary>
        /// component is not available
        /// </summary>
        ComponentNotAvailable,
    }
}
