namespace Asf.SourceControlManager.ProcessCaller
{
    /// <summary>
    /// Parameters used to start an external process.
    /// </summary>
    public class ProcessParams
    {
        /// <summary>
        /// Passed to Process as FileName, Arguments and WorkingDirectory respectively.
        /// </summary>
        public string ExecutableName { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }
    }
}
