namespace Teltarex.Acme.OptionsPage
{
    /// <summary>
    /// Detail level written to the log.
    /// </summary>
    public enum LogVerbosity
    {
        /// <summary>
        /// Minimal Verbosity
        /// </summary>
        Minimal,
        /// <summary>
        /// Detailed Verbosity
        /// </summary>
        Detailed
    }
}
