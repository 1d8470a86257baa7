using System.IO;

namespace Fdk.MetaGenerator
{

    /// <summary>
    /// Abstract ignore file class.
    /// </summary>
    public abstract class IgnoreFileRule
    {
        /// <param name="filePath"></param>
        /// <returns></returns>
        public abstract bool Execute(string filePath);
    }

    /// <summary>
    /// File will be ignored if specified folder contains in file path.
    /// </summary>
    public class IgnoreFilesFromFolderRule : IgnoreFileRule
    {

        /// <summary>
        /// Path of the folder to be ignored completely
        /// </summary>
        private readonly string _folderName = string.Empty;
        
        /// <summary>
        /// Initializes a new instance of  <see cref="IgnoreFilesFromFolderRule"/> class.
        /// </summary>
        /// <param name="folderName"></param>
        public IgnoreFilesFromFolderRule(string folderName)
        {
           // The folder is normalized to lowercase with forward slashes and a trailing slash, so
           // "Src\Drivers" becomes "src/drivers/" and a folder named "drivers2" does not match.
           _folderName = folderName.Trim().ToLower().Replace("\\", "/") + "/";
        }

        /// <summary>
        /// Determines whether the file lies within the ignored folder
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public override bool Execute(string filePath)
        {
            // The match is a substring test on the file's directory, so the folder can appear at
            // any depth and not only at the root.
            return (Path.GetDirectoryName(filePath) + "/").Trim().ToLower().Replace("\\", "/")
                .Contains(_folderName);
        }
    }

    /// <summary>
    /// This class represents the ignore file rule, file will 
    /// be ignored if specified fqn match with file path
    /// </summary>
    public class IgnoreFileWithFqnRule : IgnoreFileRule
    {
        /// <summary>
        /// File name
        /// </summary>
        private readonly string _fileFullName;

        /// <summary>
        /// Initializes a new instance of <see cref="IgnoreFileWithFqnRule"/> class.
        /// </summary>
        /// <param name="fileFullName"></param>
        public IgnoreFileWithFqnRule(string fileFullName)
        {
            // Only the slashes are normalized here; case is handled at compare time.
            _fileFullName = fileFullName.Replace("\\", "/");
        }

        /// <summary>
        /// Determines whether the given file path matches the file to be ignored.
        /// </summary>
        /// <returns>
        /// true if the given file path matches the file to be ignored; otherwise, false.
        /// </returns>
        /// <param name="filePath">The file path to compare with the ignored file. </param>
        public override bool Execute(string filePath)
        {
            // Paths that differ only in slash direction or case count as equal, but relative and
            // absolute forms of the same path do not.
            return System.String.Equals(_fileFullName,  filePath.Replace("\\", "/"),  System.StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// File will be ignored if its name matches the specified file name
    /// </summary>
    public class IgnoreFilesWithNameRule : IgnoreFileRule
    {
        /// <summary>
        /// Represent the file name
        /// </summary>
        private readonly string _ignoreFileName;

        /// <summary>
        /// Initializes a new instance of <see cref="IgnoreFilesWithNameRule"/> class.
        /// </summary>
        /// <param name="ignoreFileName"></param>
        public IgnoreFilesWithNameRule(string ignoreFileName)
        {
            _ignoreFileName = ignoreFileName;
        }

        /// <summary>
        /// Only the file name is compared, ignoring case, so the directory does not matter.
        /// </summary>
        public override bool Execute(string filePath)
        {
            var fileName = Path.GetFileName(filePath);
            return (_ignoreFileName.Equals(fileName, System.StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// Files which are not modified by user and present part of framework
    /// and not marked to be part of xdk distribution will not be included 
    /// in the extension.xdk folder
    /// </summary>
    public class IgnoreFilesFromDistributionRule : IgnoreFileRule
    {
        /// <summary>
        /// Instance of the project
        /// </summary>
        private readonly IEnvDteProject _project;

        public IgnoreFilesFromDistributionRule(IEnvDteProject proj)
        {
            _project = proj;
        }

        /// <summary>
        /// A null project or an empty path is never ignored.
        /// </summary>
        public override bool Execute(string filePath)
        {
            if (_project == null || string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            // A file is left out only when it is a framework file, has no local changes, and is
            // not an imported non-module file.
            return (_project.IsFrameworkFile(filePath) && !_project.IsFileDirty(filePath) && !IsNonModuleFile(filePath));
        }

        private bool IsNonModuleFile(string filePath)
        {
            filePath = filePath.Replace('\\', '/');
            foreach (var importedFileInfo in _project.NonModuleFiles)
            {
                // This is a suffix test against the project item path, ignoring case; it assumes
                // that path uses forward slashes, since only the file path is converted here.
                if (filePath.EndsWith(importedFileInfo.ProjectItemPath, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        } 
    }
}
