/*
 * Copies a fixed set of files, read at a given tag, out of a repository into one directory under
 * the same file names.
 */
namespace Asf.SourceControlManager.FileExtractor
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Asf.SourceControlManager.BaseClasses;
    public static class KeyFileExtractor
    {
        /// <summary>
        /// Paths relative to the repository root; each is also used as the output file name.
        /// </summary>
        public static readonly string[] FileNames = new string[]
        {
            @"extension.xml",
            @"content.xml.cache",
            @"ExampleProjects.xml"
        };
        public static void ExtractKeyFiles(AsfTag tag, AsfGitRepository asfGitRepository, string directory)
        {
            foreach (var fileName in FileNames)
            {
                var dst = Path.Combine(directory, fileName);
                ExtractFile(tag, asfGitRepository, fileName, dst);
            }
        }

        private static void ExtractFile(AsfTag tag, AsfGitRepository asfGitRepository, string relativePath, string dst)
        {
            // A null tag skips the file entirely, so no destination file is created or truncated.
            if (tag != null)
            {
                using (var src = asfGitRepository.GetFileStream(tag, relativePath))
                {
                    // FileMode.Create overwrites any file already at the destination.
                    using (var outputStream = new FileStream(dst, FileMode.Create))
                    {
                        src.CopyTo(outputStream);
                    }
                }
            }
        }
    }
}
