using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Fdk.Common
{
    /// <summary>
    /// Helper class for file system access.
    /// </summary>
    public class FileSystemHelper : IFileSystemHelper
    {
        /// <summary>
        /// Shared default instance; the constructor is protected so subclasses can override
        /// FileExists.
        /// </summary>
        public static IFileSystemHelper Instance = new FileSystemHelper();

        protected FileSystemHelper()
        {
            
        }

        /// <summary>
        /// Searches the ,paths. for the given ,fileName.
        /// </summary>
        /// <param name="fileName">The name of the file to lookup.</param>
        /// <param name="paths">The list of paths to search.</param>
        /// <param name="filePrefix">An optional prefix before the file name to search for.</param>
        /// <param name="extensions">An optional list of file extensions to look for. If empty then any file with the matching name and/or prefix name will be returned.</param>
        /// <returns>The full path and file name if found, otherwise string.Empty will be returned.</returns>
        public string GetMatchingFilePath(
            string fileName,
            IEnumerable<string> paths,
            string filePrefix,
            IEnumerable<string> extensions)
        {
            if (String.IsNullOrEmpty(fileName) || paths == null)
                return String.Empty;

            // Candidate names are the outer loop, so a better name found in a later path wins over
            // a weaker name found in an earlier path. The result is made absolute.
            return (from fName in this.GeneratePossibleFileNames(fileName, filePrefix, extensions)
                    let testFiles = from path in paths select Path.Combine(path, fName)
                    let foundFile = testFiles.Where(FileExists)
                    where foundFile.Any()
                    select Path.GetFullPath(foundFile.First())).FirstOrDefault() ?? String.Empty;
        }

        /// <summary>
        /// Returns true if ,fileName. can be found.
        /// </summary>
        /// <param name="fileName">The file to test.</param>
        /// <returns>True if ,fileName. exists, otherwise false.</returns>
        public virtual bool FileExists(string fileName)
        {
            return File.Exists(fileName);
        }

        /// <summary>
        /// Generates the list of possible names for a lookup given all the options for a check.
        /// </summary>
        /// <param name="fileName">The name sought.</param>
        /// <param name="prefix">The optional prefix to search with.</param>
        /// <param name="extensions">The optional extensions to search with.</param>
        /// <returns>An array or file names that satisfy a check operation.</returns>
        internal IEnumerable<string> GeneratePossibleFileNames(string fileName, string prefix, IEnumerable<string> extensions)
        {
            if (String.IsNullOrEmpty(fileName))
                return Enumerable.Empty<string>();

            var possibleNames = new List<string>() {fileName};

            // Stays true when no prefix is given or the name already starts with it, so no
            // prefixed variants are produced.
            bool combinedPathAdded = true;
            if (!String.IsNullOrEmpty(prefix) && !fileName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                possibleNames.Add(prefix + fileName);
                combinedPathAdded = false;
            }

            // Extensions are added only when the name ends with none of them. For "main" with
            // prefix "x_" and extension ".c" the order is main, x_main, main.c, x_main.c.
            if (extensions != null && !extensions.Any(fileName.EndsWith))
            {
                foreach (var extension in extensions)
                {
                    possibleNames.Add(fileName + extension);
                    if (!combinedPathAdded)
                        possibleNames.Add(prefix + fileName + extension);
                }
            }

            return possibleNames;
        }

        /// <summary>
        /// Copies a file from one location to another
        /// </summary>
        /// <param name="srcFile"></param>
        /// <param name="destFile"></param>
        public static void CopyFile(string srcFile, string destFile)
        {
            try
            {
                if (!string.IsNullOrEmpty(srcFile))
                {
                    string directoryPath = System.IO.Path.GetDirectoryName(destFile);
                    if (directoryPath != null)
                    {
                        if (!System.IO.Directory.Exists(directoryPath))
                        {
                            System.IO.Directory.CreateDirectory(directoryPath);
                            // When the directory has just been created, the copy runs here and
                            // again below, overwriting the same file.
                            if (System.IO.Directory.Exists(directoryPath))
                            {
                                System.IO.File.Copy(srcFile, destFile, true);
                            }
                            else
                            {
                                throw new Exception(string.Format("Unable to create directory {0}", directoryPath));

                            }
                        }
                        System.IO.File.Copy(srcFile, destFile, true);
                    }
                    else
                    {
                        // Reached when GetDirectoryName returns null, for example for a root path.
                        throw new Exception("Destination Path is null");
                    }
                }
                else
                {
                    throw new Exception("Input fileName is empty");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Delete a directory and all child directory and files contained within 
        /// </summary>
        /// <param name="deleteDirectoryPath"></param>
        public static void DirectoryDelete(string deleteDirectoryPath)
        {
            if (!string.IsNullOrEmpty(deleteDirectoryPath))
            {
                if (Directory.Exists(deleteDirectoryPath))
                {
                    try
                    {
                        // Set file atrribute to normal before deleting
                        foreach (string file in Directory.EnumerateFiles(deleteDirectoryPath, "*.*", SearchOption.AllDirectories))
                        {
                            File.SetAttributes(file, FileAttributes.Normal);
                        }

                        Directory.Delete(deleteDirectoryPath, true);
                    }
                    catch (Exception e)
                    {
                        // The new exception's text carries only the inner message, and the
                        // original exception is not attached as the inner exception.
                        throw new Exception(string.Format("Unable to delete directory {0}", e.Message));
                    }
                }
            }
        }
    }
}
