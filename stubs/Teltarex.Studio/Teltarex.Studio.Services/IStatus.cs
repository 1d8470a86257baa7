// Stand-in for the IDE (Teltarex Studio host): the outcome of a service call.
namespace Teltarex.Studio.Services
{
    public interface IStatus
    {
        bool IsOk();

        long StatusCode { get; }

        StatusSeverity StatusSeverity { get; }

        string StatusText { get; }

        System.Exception InnerException { get; }

        /// <summary>Title of the message box when the status is reported interactively.</summary>
        string InteractiveMessageTitle { get; set; }
    }
}
