/*
 * Packs a directory tree into a VSIX file as a System.IO.Packaging zip package. GenerateVsix
 * deletes any earlier output, checks that the source and target directories exist, opens the
 * package, and walks the source tree recursively. Each file becomes one part, named by its path
 * relative to the content root, with a content type chosen from its extension. The content root
 * and the open package are kept in instance fields that the recursive helpers read, so they only
 * hold meaningful values during a single GenerateVsix call. The package is closed in a finally
 * block, which writes it out and releases the file.
 */
using System.IO;
using Fdk.Common;

namespace Fdk.VsixGenerator
{
    using System;
    using System.Collections.Generic;
    using System.IO.Packaging;

    /// <summary>
    /// Vsix Manifest generator component
    /// </summary>
    public class VsixGenerator
    {
        #region Private Constants

        /// <summary>
        /// Fallback content type for any extension missing from the map; dll is also mapped to it
        /// explicitly.
        /// </summary>
        private const string ContentTypeForOtherExtensions = "application/octet-stream";

        /// <summary>
        /// Upper bound in bytes on the copy buffer used by CopyStream.
        /// </summary>
        private const long BufferSize = 4096;

        #endregion

        #region Vsix Genaration

        /// <summary>
        /// Generates the vsix and save it in the location specified
        /// </summary>
        public void GenerateVsix(string vsixDirectory, string vsixFilePath)
        {
            // The old file is deleted so that OpenOrCreate starts an empty package rather than
            // adding to an old one. This runs before validation, so a call that throws below has
            // still removed the previous package.
            if (File.Exists(vsixFilePath))
            {
                File.Delete(vsixFilePath);
            }

            if (!Directory.Exists(vsixDirectory))
            {
                throw new DirectoryNotFoundException(string.Format("The directory - {0} is not found", vsixDirectory));
            }

            var vsixFileDirectory = Path.GetDirectoryName(vsixFilePath);

            // GetDirectoryName returns null for a root path and an empty string for a bare file
            // name; Directory.Exists is false for the empty string, so both cases throw.
            if (vsixFileDirectory == null || !Directory.Exists(vsixFileDirectory))
            {
                throw new DirectoryNotFoundException(string.Format("The directory - {0} is not found", vsixFileDirectory));
            }

            // AddDirectory strips this prefix from every folder path to get part names relative to
            // the package root.
            _vsixContentDirectory = vsixDirectory;

            _package = Package.Open(vsixFilePath, FileMode.OpenOrCreate);

            try
            {
                AddDirectory(vsixFilePath, vsixDirectory);
            }
            finally
            {
                // Closing in finally releases the file handle even if copying a file throws.
                _package.Close();
            }
        }

        /// <summary>
        /// Adds the directory.
        /// </summary>
        /// <param name="zipFilename">The zip filename.</param>
        /// <param name="dir">The dir.</param>
        private void AddDirectory(string zipFilename, string dir)
        {
            // With content root R and dir R\img\a this gives img\a; for R itself it gives an empty
            // string. It relies on dir starting with the root, which holds because recursion
            // begins at the root.
            string directoryToSave = dir.Substring(_vsixContentDirectory.Length).Trim(new[] { '\\', '/' });

            // Depth-first: subfolders are packed before the files of the current folder.
            foreach (var directory in Directory.GetDirectories(dir))
            {
                AddDirectory(zipFilename, directory);
            }

            var currentFolderfiles = Directory.GetFiles(dir);
            foreach (var file in currentFolderfiles)
            {
                AddFileToZip(zipFilename, directoryToSave, file);
            }
        }

        /// <summary>
        /// Adds the file to zip.
        /// </summary>
        /// <param name="zipFilename">The zip filename.</param>
        /// <param name="directory">The directory.</param>
        /// <param name="fileToAdd">The file to add.</param>
        private void AddFileToZip(string zipFilename, string directory, string fileToAdd)
        {
            string directoryPath;

            if (string.IsNullOrEmpty(directory))
            {
                // A file directly in the content root gets a path such as .\logo.gif, which
                // CreatePartUri turns into a part URI at the package root.
                directoryPath = @".\" + Path.GetFileName(fileToAdd);
            }
            else
            {
                directoryPath = @".\" + directory + @"\" + Path.GetFileName(fileToAdd);    
            }

            // The extension is lowercased and the dot removed, so Logo.GIF maps to gif and then
            // image/gif; a file with no extension gives an empty key and falls back to
            // octet-stream.
            var extension = Path.GetExtension(fileToAdd).ToLower().Trim('.');

            var contentType = _mapExtensionToContentType.ContainsKey(extension) ? _mapExtensionToContentType[extension] : ContentTypeForOtherExtensions;

            var uriPath = PackUriHelper.CreatePartUri(new Uri(directoryPath, UriKind.Relative));

            // An existing part with the same URI is replaced, because CreatePart does not accept a
            // duplicate part name.
            if (_package.PartExists(uriPath))
            {
                _package.DeletePart(uriPath);
            }

            var part = _package.CreatePart(uriPath, contentType, CompressionOption.Normal);

            using (FileStream fileStream = new FileStream(fileToAdd, FileMode.Open, FileAccess.Read))
            {
                using (Stream dest = part.GetStream())
                {
                    CopyStream(fileStream, dest);
                }
            }
        }

        private static void CopyStream(FileStream inputStream, Stream outputStream)
        {
            // The buffer is the smaller of the file length and BufferSize: a 100-byte file gets a
            // 100-byte buffer. A zero-length file gets an empty buffer, Read returns 0 at once,
            // and the part stays empty.
            var buffer = new byte[inputStream.Length < BufferSize ? inputStream.Length : BufferSize];

            int bytesRead;

            // Reads until Read returns 0 at end of stream; only the bytes actually read are
            // written, so a short last chunk is copied exactly.
            while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                outputStream.Write(buffer, 0, bytesRead);
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// The extensions mapped to Content Type - for packaging the vsix
        /// </summary>
        private readonly Dictionary<string, string> _mapExtensionToContentType = new Dictionary<string, string>
                                                                                            {
                                                                                                {"txt", "text/plain"},
                                                                                                {"pkgdef", "text/plain"},
                                                                                                {"xml", "text/xml"},
                                                                                                {
                                                                                                    "vsixmanifest",
                                                                                                    "text/xml"
                                                                                                    },
                                                                                                {"htm", "text/html"},
                                                                                                {"html", "text/html"},
                                                                                                {
                                                                                                    "rtf",
                                                                                                    "application/rtf"
                                                                                                    },
                                                                                                {
                                                                                                    "pdf",
                                                                                                    "application/pdf"
                                                                                                    },
                                                                                                {"gif", "image/gif"},
                                                                                                {"jpg", "image/jpg"},
                                                                                                {"jpeg", "image/jpg"},
                                                                                                {"tiff", "image/tiff"},
                                                                                                {"vsix", "application/zip"
                                                                                                    },
                                                                                                {"zip", "application/zip"},
                                                                                                {
                                                                                                    "dll",
                                                                                                    ContentTypeForOtherExtensions
                                                                                                    }
                                                                                            };

        /// <summary>
        /// Empty until GenerateVsix sets it to the source directory.
        /// </summary>
        private string _vsixContentDirectory = string.Empty;

        /// <summary>
        /// Opened and closed within each GenerateVsix call.
        /// </summary>
        private Package _package;

        #endregion
    }
}
