namespace Fdk.Common
{
  using System.Collections.Generic;

  /// <summary>
  /// A helper interface to allow decoupling file access logic from a concrete implementation and making it easily testable.
  /// </summary>
  public interface IFileSystemHelper
  {
    /// <summary>
    /// Tries to find a file. 
    /// Paths are checked in the order they appear in the <paramref name="paths"/> parameter, so the most specific paths should be first.
    /// </summary>
    /// <param name="fileName">May be an absolute file path, or just a filename.</param>
    /// <param name="filePrefix">A prefix, mostly used for project templates.</param>
    /// <param name="extensions">Enumerates the known file extensions to be searched.</param>
    /// <returns>path to matching file or null if no match was found.</returns>
    string GetMatchingFilePath(string fileName, IEnumerable<string> paths, string filePrefix, IEnumerable<string> extensions);

    /// <summary>
    /// Check if file avaiable at specified location.
    /// </summary>
    /// <returns>true if file exists.</returns>
    bool FileExists(string fileName);
  }
}
