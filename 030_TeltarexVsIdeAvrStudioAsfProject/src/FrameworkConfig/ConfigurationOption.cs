namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig
{
    /// <summary>
    /// Simple class that holds the configuration information
    /// </summary>
    public class ConfigurationOption
    {
        /// <summary>
        /// Gets or sets the content id.
        /// </summary>
        public string ContentId { get; set; }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the configuration file value.
        /// </summary>
        public string Val { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        public string DefaultVal { get; set; }
    }
}
