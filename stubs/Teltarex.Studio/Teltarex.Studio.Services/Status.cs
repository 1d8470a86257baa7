// Stand-in for the IDE (Teltarex Studio host): a status report entry.
using System;

namespace Teltarex.Studio.Services
{
    public class Status : IStatus
    {
        public Status(long StatusCode, StatusSeverity StatusSeverity, string StatusText, Exception InnerException = null)
        {
            this.StatusCode = StatusCode;
            this.StatusSeverity = StatusSeverity;
            this.StatusText = StatusText;
            this.InnerException = InnerException;
        }

        public long StatusCode { get; }

        public StatusSeverity StatusSeverity { get; }

        public string StatusText { get; }

        public Exception InnerException { get; }

        public string InteractiveMessageTitle { get; set; }

        public bool IsOk()
        {
            return this.StatusSeverity != StatusSeverity.Error;
        }
    }
}
