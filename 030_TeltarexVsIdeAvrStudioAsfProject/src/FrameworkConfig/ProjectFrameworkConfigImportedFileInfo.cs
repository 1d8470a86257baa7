namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig
{
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;

    /// <summary>
    /// Class that stores information for imported file
    /// </summary>
    public class ProjectFrameworkConfigImportedFileInfo
    {
        /// <summary>
        /// Gets or sets the path of the file within the context of the project
        /// </summary>
        public string ProjectItemPath { get; set; }

        /// <summary>
        /// Gets or sets the SourcePath of Framework 
        /// Absolute or relative path to file from software framework, where framework origin is defined by AppBuilder packs.xml path parameter.
        /// </summary>
        public string FrameworkSourcePath { get; set; }

        /// <summary>
        /// Gets or sets the framework ID.
        /// </summary>
        public string FrameworkId { get; set; }

        /// <summary>
        /// Gets or sets the framework version.
        /// </summary>
        public string FrameworkVersion { get; set; }

        /// <summary>
        /// Gets or sets the flag which denotes whether the file is changed or not.
        /// </summary>
        public bool IsChanged { get; set; }

        /// <summary>
        /// Gets or sets the content id.
        /// </summary>
        public string ContentId { get; set; }
    }
}
