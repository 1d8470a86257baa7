using System;

namespace Teltarex.VsIde.AvrStudio.Services.KitCommunication.KitCommunicationService.DGI
{
    /// <summary>
    /// Derives directly from Exception and adds no members, so handlers can only tell DGI failures
    /// apart by this type; the two-argument constructor keeps the cause as InnerException.
    /// </summary>
    public class DgiException : Exception
    {
        /// <summary>
        /// Default consructor calls base
        /// </summary>
        public DgiException() : base()
        {}

        /// <summary>
        /// Constructor, calls base class constructor
        /// </summary>
        /// <param name="message">Exception message describing the cause</param>
        public DgiException(string message) : base(message)
        {}

        /// <summary>
        /// Constructor for allowing nesting of exceptions
        /// </summary>
        /// <param name="message">Exception message describing the cause</param>
        /// <param name="inner">Thrown exception</param>
        public DgiException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
