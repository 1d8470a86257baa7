// Stand-in for the IDE (Teltarex Studio host): severity of a status report.
namespace Teltarex.Studio.Services
{
    public enum StatusSeverity
    {
        None,
        Information,
        Warning,
        Error,
        Serious,
        Failure,
        Exception
    }
}
