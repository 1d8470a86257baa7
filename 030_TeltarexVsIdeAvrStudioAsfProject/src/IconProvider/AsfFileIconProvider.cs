namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.IconProvider
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Microsoft.VisualStudio.Project;

    /// <summary>
    /// Class that provides icons for ASF project items.
    /// </summary>
    public class AsfFileIconProvider
    {
        /// <summary>
        /// Enumeration of File Icons used by FileNode.
        /// </summary>
        private enum FileIconIndex
        {
            /// <summary>
            /// Index for non edited .c files
            /// </summary>
            DotCFileNonEdited = 0,

            /// <summary>
            /// Index for edited .c files
            /// </summary>
            DotCFileEdited = 1,

            /// <summary>
            /// Index for missing .c files
            /// </summary>
            DotCFileMissing = 2,

            /// <summary>
            /// Index for non edited .h files
            /// </summary>
            DotHFileNonEdited = 3,

            /// <summary>
            /// Index for edited .h files
            /// </summary>
            DotHFileEdited = 4,

            /// <summary>
            /// Index for missing .h files
            /// </summary>
            DotHFileMissing = 5,

            /// <summary>
            /// Index for non edited .s files
            /// </summary>
            DotSFileNonEdited = 6,

            /// <summary>
            /// Index for edited .s files
            /// </summary>
            DotSFileEdited = 7,

            /// <summary>
            /// Index for missing .s files
            /// </summary>
            DotSFileMissing = 8,

            /// <summary>
            /// Index for non edited .cpp files
            /// </summary>
            DotCppFileNonEdited = 9,

            /// <summary>
            /// Index for edited .cpp files
            /// </summary>
            DotCppFileEdited = 10,

            /// <summary>
            /// Index for missing .cpp files
            /// </summary>
            DotCppFileMissing = 11
        }

        /// <summary>
        /// Denotes the file state.
        /// </summary>
        private enum FileState
        {
            /// <summary>
            /// The not edited
            /// </summary>
            NotEdited = 0,

            /// <summary>
            /// The edited
            /// </summary>
            Edited,

            /// <summary>
            /// The missing
            /// </summary>
            Missing
        }
        
        /// <summary>
        /// Value denoting that no icon is available.
        /// </summary>
        private const int NoFileIcon = -1;

        /// <summary>
        /// ProjectItem that will be asked for an icon handle.
        /// </summary>
        private readonly FileNode _fileNode;

        /// <summary>
        /// Mapper from extension to icons
        /// </summary>
        private readonly Dictionary<string, Tuple<int, int, int>> _extensionToIconMapper =
            new Dictionary<string, Tuple<int, int, int>>(StringComparer.OrdinalIgnoreCase)
            {
                { ".c", new Tuple<int, int, int>((int)FileIconIndex.DotCFileNonEdited, (int)FileIconIndex.DotCFileEdited, (int)FileIconIndex.DotCFileMissing) },
                { ".h", new Tuple<int, int, int>((int)FileIconIndex.DotHFileNonEdited, (int)FileIconIndex.DotHFileEdited, (int)FileIconIndex.DotHFileMissing) },
                { ".s", new Tuple<int, int, int>((int)FileIconIndex.DotSFileNonEdited, (int)FileIconIndex.DotSFileEdited, (int)FileIconIndex.DotSFileMissing) },
                { ".cpp", new Tuple<int, int, int>((int)FileIconIndex.DotCppFileNonEdited, (int)FileIconIndex.DotCppFileEdited, (int)FileIconIndex.DotCppFileMissing) }
            };

        /// <summary>
        /// Initializes a new instance of the <see cref="AsfFileIconProvider"/> class.
        /// </summary>
        /// <param name="fileNode">The file node.</param>        
        public AsfFileIconProvider(FileNode fileNode, bool dirty = false)
        {
            _fileNode = fileNode;
        }

        /// <summary>
        /// Checks whether this file node should return an icon handle.
        /// </summary>
        /// <returns>true if icon is found, false otherwise.</returns>
        public bool HasValidFileIcon()
        {
            // An icon is offered only for files that exist on disk and have a mapped extension,
            // and then only if the tracker reports them as framework files.
            if (!this.CanShowDefaultIcon() || !this.HasIcon())
            {
                return false;
            }

            string relativePath;
            // The relative path is required by the tracker's signature but is not used here.
            return AsfFileTracker.Instance.IsSoftwareFrameworkFile(_fileNode, out relativePath);
        }

        /// <summary>
        /// Gets the file icon handle based on file icon index.
        /// </summary>
        /// <returns>File icon handle or null if a file icon doesn't exist.</returns>
        public object GetFileIconHandle()
        {
            // Only Edited and NotEdited are produced here, so the Missing icons in the map are
            // never reached through this method.
            var fileState = AsfFileTracker.Instance.IsFileDirty(_fileNode)
                ? FileState.Edited
                : FileState.NotEdited;

            int imageIndex = this.GetFileIconIndex(fileState);
            if (imageIndex == NoFileIcon)
            {
                return null;
            }

            return GetFileIconHandle(imageIndex);
        }

        /// <summary>
        /// Determines whether this instance can show default icons.
        /// </summary>        
        /// <returns>true if the icon can be shown, false otherwise.</returns>
        private bool CanShowDefaultIcon()
        {
            var itemPath = _fileNode.GetMkDocument();
            // A file whose document path is empty or absent from disk gets the default icon
            // instead of a framework icon.
            if (string.IsNullOrEmpty(itemPath) || !File.Exists(itemPath))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether this instance has icon or not.
        /// </summary>        
        /// <returns>true if the icon exists, false otherwise</returns>
        private bool HasIcon()
        {
            Tuple<int, int, int> fileIcons;
            var fileExtension = Path.GetExtension(_fileNode.FileName);
            // The lookup ignores case, so ".C" and ".H" use the same icons as ".c" and ".h".
            if (string.IsNullOrEmpty(fileExtension) || !_extensionToIconMapper.TryGetValue(fileExtension, out fileIcons))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the index of the file icon.
        /// </summary>
        /// <param name="fileState">State of the file.</param>
        /// <returns>Index of the icon</returns>
        private int GetFileIconIndex(FileState fileState)
        {
            // Missing files return NoFileIcon before the map is consulted, so the Missing column
            // of each tuple is not used for icon selection.
            if (fileState == FileState.Missing)
            {
                return NoFileIcon;
            }

            Tuple<int, int, int> fileIcons;
            var fileExtension = Path.GetExtension(_fileNode.FileName);
            // A file with no extension or an unmapped extension gets no icon, matching the HasIcon
            // check.
            if (string.IsNullOrEmpty(fileExtension) || !_extensionToIconMapper.TryGetValue(fileExtension, out fileIcons))
            {
                return NoFileIcon;
            }

            var fileIconIndex = -1;
            // Item1, Item2 and Item3 of each tuple hold the not-edited, edited and missing indexes
            // in that order; for ".h" they are 3, 4 and 5.
            switch (fileState)
            {
                case FileState.NotEdited:
                    fileIconIndex = fileIcons.Item1;
                    break;
                case FileState.Edited:
                    fileIconIndex = fileIcons.Item2;
                    break;
                case FileState.Missing:
                    fileIconIndex = fileIcons.Item3;
                    break;
            }

            return fileIconIndex;
        }

        /// <summary>
        /// Get the file icon handle.
        /// </summary>
        /// <param name="fileIconIndex">Index of the file icon.</param>
        /// <returns>File icon handle.</returns>
        private static object GetFileIconHandle(int fileIconIndex)
        {
            var imageStream = GetFileIconImageStream(fileIconIndex);

            if (imageStream != null)
            {
                // The image is decoded and GetHicon returns a native icon handle before the
                // stream is closed.
                var imageHandle = Image.FromStream(imageStream);
                var iconHandle = ((Bitmap)imageHandle).GetHicon();
                imageStream.Close();
                return iconHandle;
            }
            return null;
        }

        /// <summary>
        /// Get the file icon image.
        /// </summary>
        /// <param name="fileIconIndex">Index of the file icon.</param>
        /// <returns>File icon stream.</returns>
        private static Stream GetFileIconImageStream(int fileIconIndex)
        {
            Stream imageStream = null;

            // Only not-edited and edited indexes have resources; any other index returns a null
            // stream, which makes the handle null.
            switch (fileIconIndex)
            {
                case (int)FileIconIndex.DotCFileNonEdited:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FileIcons.c-grey.ico");
                    break;
                case (int)FileIconIndex.DotCFileEdited:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FileIcons.c-red.ico");
                    break;
                case (int)FileIconIndex.DotHFileNonEdited:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FileIcons.h-grey.ico");
                    break;
                case (int)FileIconIndex.DotHFileEdited:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FileIcons.h-red.ico");
                    break;
                case (int)FileIconIndex.DotSFileNonEdited:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FileIcons.asm-grey.ico");
                    break;
                case (int)FileIconIndex.DotSFileEdited:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FileIcons.asm-red.ico");
                    break;
                case (int)FileIconIndex.DotCppFileNonEdited:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FileIcons.cpp-grey.ico");
                    break;
                case (int)FileIconIndex.DotCppFileEdited:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FileIcons.cpp-red.ico");
                    break;
            }

            return imageStream;
        }
    }
}
