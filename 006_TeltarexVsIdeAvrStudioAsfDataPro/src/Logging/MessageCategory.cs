/*
 * Severity levels for log messages, plus an ErrorWindowOnly category.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging
{
    public enum MessageCategory
    {
        Error,

        Warning,

        Info,

        Debug,

        ErrorWindowOnly
    }
}
