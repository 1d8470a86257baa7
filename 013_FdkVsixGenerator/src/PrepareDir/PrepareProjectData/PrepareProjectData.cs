namespace Fdk.VsixGenerator.PrepareDir.PrepareProjectData
{
    using Fdk.MetaGenerator;
    using System.IO;

    /// <summary>
    /// Base class for PrepareAsfXml, PrepareLibFiles and PrepareSourceFiles.
    /// Represents actions concerned with project metafiles/libs generation.
    /// </summary>
    public abstract class PrepareProjectData : PrepareDir
    {
        /// <summary>
        /// Gets the project.
        /// </summary>
        /// <value>The project.</value>
        public IEnvDteProject Project { get; protected set; }

        public abstract override void Create();

        protected PrepareProjectData(string vsixContentsDir, IEnvDteProject project, string fdkManifestFilePath)
            : base(vsixContentsDir, fdkManifestFilePath)
        {
            Project = project;
        }

        /// <summary>
        /// Gets the project item with the specified file name.
        /// </summary>
        /// <param name="fileName"></param>
        public string GetProjectItem(string fileName)
        {
            foreach (var item in Project.ProjectItemsInfo.ProjectItems.Keys)
            {
                var itemFileName = Path.GetFileName(item);
                if (itemFileName != null && itemFileName.Equals(fileName))
                    return item;
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks whether the directory path exists. 
        /// If not it will create a new directory in the given path.
        /// </summary>
        /// <param name="destFilePath"> Let as assume, vsixContentsDir is MyInternalIO and we have to generate Documentation/asf-doc.h, 
        /// then the path on which we have to create the directory is MyInternalIO/Documentation.</param>
        public void CreateDirectoryIfNotExists(string destFilePath)
        {
            var targetDirectory = Path.GetDirectoryName(destFilePath);
            // Takes a file path, not a directory, and creates only the file's parent folder.
            if (targetDirectory != null && !Directory.Exists(targetDirectory))
                Directory.CreateDirectory(targetDirectory);
        }

        public void CopyFile(string sourceFilePath, string destinationFilePath)
        {
            Log(string.Format(Resource.CopyingThisFile, sourceFilePath));

            // Overwrites an existing destination file.
            File.Copy(sourceFilePath, destinationFilePath, true);
        }
    }
}
