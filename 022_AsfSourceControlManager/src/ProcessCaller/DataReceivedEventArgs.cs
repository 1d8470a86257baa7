using System;
namespace Asf.SourceControlManager.ProcessCaller
{
    /// <summary>
    /// Class for holding the data passed when the data received event is raised.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The data from the process output stream.
        /// </summary>
        public String Data;
        /// <summary>
        /// True when the text ended at a carriage return, meaning the next line replaces it in
        /// place, as progress output does.
        /// </summary>
        public bool ShouldBeOverwrittten;

        /// <summary>
        /// Create the args with the provided data.
        /// </summary>
        /// <param name="data">The data from the process output stream.</param>
        public DataReceivedEventArgs(String data, bool shouldBeOverwrittten)
        {
            ShouldBeOverwrittten = shouldBeOverwrittten;
            Data = data;
        }
    }
}
