namespace Acme.Utils.StatusLogger
{
    /// <summary>
    ///  Defines the catebogory of a log message.
    /// </summary>
    public enum MessageCategory
    {
        /// <summary>
        /// Error message.
        /// </summary>
        Error = 0,
        /// <summary>
        /// Warning message.
        /// </summary>
        Warning = 1,
        /// <summary>
        /// Information message.
        /// </summary>
        Info = 2,
    }
}
