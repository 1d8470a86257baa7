namespace Fdk.VsixGenerator.PrepareDir.PrepareProjectData
{
    using System;
    using MetaGenerator;
    using System.Linq;

    /// <summary>
    /// This class handles the copying of library files.
    /// </summary>
    public class PrepareLibFiles : PrepareProjectData
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="vsixContentsDir">
        /// The destination for VSIX distribution files.
        /// </param>
        /// <param name="project">
        /// Represents metadata corresponding to an project.
        /// </param>
        /// <param name="fdkManifestFilePath">
        /// The path for FDK manifest file for getting the FDK settings
        /// </param>
        public PrepareLibFiles(string vsixContentsDir, IEnvDteProject project, string fdkManifestFilePath)
            : base(vsixContentsDir, project, fdkManifestFilePath)
        {
        }

        /// <summary>
        /// Create copies the library files to VSIX contents.
        /// </summary>
        public override void Create()
        {
            var libFiles = Project.UserLibraries;

            // A project with no user libraries leaves this step with no output and no log line.
            if (libFiles == null || !libFiles.Any())
            {
                return;
            }

            try
            {
                Log(Resource.StartedCopyingLibFiles);

                foreach (var libpath in libFiles)
                {
                    // Libraries under the project directory keep their relative folder layout;
                    // libraries elsewhere are copied flat to the contents root, so two with the
                    // same file name overwrite each other.
                    if (libpath.StartsWith(Project.ProjectDirectory))
                    {
                        CopyLibraryFileWithFolderHeirarchy(libpath);
                    }
                    else
                    {
                        CopyLibraryFile(libpath);
                    }
                }     
            }
            catch (Exception exception)
            {
                var msg = Resource.ErrorCopyingLibFiles + exception.Message;
                AddToErrorlist(msg, string.Empty, Project);
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// Copies the libraries with folder hierarchy.
        /// </summary>
        /// <param name="sourceLibPath"> source path </param>
        private void CopyLibraryFileWithFolderHeirarchy(string sourceLibPath)
        {
            // Example: project "C:\p" and library "C:\p\lib\a.a" give "lib\a.a", copied to
            // "<contents>\lib\a.a". Replace removes every occurrence of the project path, not only
            // the prefix.
            var relativeLibPath = sourceLibPath.Replace(Project.ProjectDirectory, "").Trim('\\', '/');
            var destLibPath = System.IO.Path.Combine(VsixContentsDirectory , relativeLibPath);
            CreateDirectoryIfNotExists(destLibPath);

            CopyFile(sourceLibPath, destLibPath);
        }

        private void CopyLibraryFile(string libpath)
        {
            var libFileName = System.IO.Path.GetFileName(libpath);
            var destLibPath = System.IO.Path.Combine(VsixContentsDirectory, libFileName);

            CopyFile(libpath, destLibPath);
        }
    }
}
