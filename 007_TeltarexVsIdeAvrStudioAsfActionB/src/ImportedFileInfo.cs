namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase
{
    using System;

    /// <scope>Public</scope>
    /// <summary>
    /// Returns Copied File info for Import Action Info which is used for metadata info and backup settings in Chip Selector and AMS
    /// </summary>
    public class ImportedFileInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Initializes a new instance of the ImportedFileInfo class
        /// </summary>
        /// <param name="sourcePath"> Source path in ASF Distribution</param>
        /// <param name="targetProjectPath">Target path where it is copied in the project library</param>
        /// <param name="contentId">Content Id for this copied file</param>
        public ImportedFileInfo(string sourcePath, string targetProjectPath, string contentId, string importedVersion)
        {
            // The constructor copies its arguments as given and checks none of them, so any of the
            // four values may be null or empty.
            this.FrameworkSourcePath = sourcePath;
            this.ImportedProjectItemPath = targetProjectPath;
            this.ContentId = contentId;
            // The imported version is stored as free text. Nothing here compares or parses it.
            this.ImportedVersion = importedVersion;
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the path of file in ASF Distribution
        /// </summary>
        public string FrameworkSourcePath { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the path of file copied in the project library
        /// </summary>
        public string ImportedProjectItemPath { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the content id of the file
        /// </summary>
        public string ContentId { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the version of the copied file
        /// </summary>
        public string ImportedVersion { get; set; }

    }
}
