/*
 * Decides whether a project file gets a custom tree icon and builds the handle for that icon. The
 * file's name is matched, ignoring case, against a fixed name-to-index table. The index picks an
 * embedded .ico resource, which is decoded into a bitmap and turned into an icon handle. A valid
 * icon also needs the file to exist on disk. Each instance wraps one file node and holds no other
 * state.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Microsoft.VisualStudio.Project;

namespace Fdk.Project.IconProvider
{
    class FdkFileIconProvider
    {
        private readonly FileNode _fileNode;

        /*-------------------------------------------------------------------------
         * Constructors
         *-------------------------------------------------------------------------*/

        //========================================================================================================================
        internal FdkFileIconProvider(FileNode fileNode)
        {
            _fileNode = fileNode;
        }
        //========================================================================================================================

        #region File Icon
        enum FileIconIndex
        {
            /// <summary>
            /// Each value must match both a table entry and a case in GetFileIconImageStream to
            /// produce an icon.
            /// </summary>
            DotExtensionFdkManifest = 0,
        }

        /// <summary>
        /// Sentinel that GetFileIconIndex returns when the name is empty or not in the table;
        /// GetFileIconHandle stops before looking up any resource for it.
        /// </summary>
        const int NoFileIcon = -1;

        /// <summary>
        /// Keys are whole file names, not extensions, compared ignoring case: Extension.XDKMANIFEST
        /// matches, but other.xdkmanifest gets no icon.
        /// </summary>
        private readonly Dictionary<string, int> _fileToIconMapper = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase)
                                                                        {
                                                                            {"extension.xdkmanifest", (int)FileIconIndex.DotExtensionFdkManifest},
                                                                        };

        //========================================================================================================================
        static Stream GetFileIconImageStream(int fileIconIndex)
        {
            // Stays null for any index without a case, which leads to a null handle further on.
            Stream stream = null;
            switch (fileIconIndex)
            {
                case (int)FileIconIndex.DotExtensionFdkManifest:
                    {
                        // Looked up by its full manifest resource name in the assembly that holds
                        // FdkIconProvider; GetManifestResourceStream gives null if no such
                        // resource is embedded.
                        stream = typeof(FdkIconProvider).Assembly.GetManifestResourceStream("Fdk.Project.Resources.fdkmanifest.ico");
                        break;
                    }
            }
            return stream;
        }
        //========================================================================================================================
        static object GetFileIconHandle(int fileIconIndex)
        {
            // The using statement disposes the resource stream once the handle is made; a null
            // stream is allowed here and falls through to returning null.
            using (var devenvIconImageStream = GetFileIconImageStream(fileIconIndex))
            {
                if (devenvIconImageStream != null)
                {
                    // GetHicon makes an unmanaged icon handle from the decoded bitmap, and that
                    // handle, boxed as object, is what callers receive.
                    return ((Bitmap)Image.FromStream(devenvIconImageStream)).GetHicon();
                }
            }

            return null;
        }
        //========================================================================================================================

        //========================================================================================================================
        public bool HasValidFileIcon()
        {
            // Both checks must pass: for example, a listed name whose file was deleted from disk
            // gives false.
            if (!CanShowDefaultIcon() || !HasIcon())
            {
                return false;
            }
            return true;
        }
        //========================================================================================================================

        //========================================================================================================================
        public object GetFileIconHandle()
        {
            // Unlike HasValidFileIcon, this does not check that the file exists; only the name
            // lookup decides.
            int fileIconIndex = GetFileIconIndex();

            if (fileIconIndex == NoFileIcon)
            {
                return null;
            }
            return GetFileIconHandle(fileIconIndex);
        }
        //========================================================================================================================

        //========================================================================================================================
        bool CanShowDefaultIcon()
        {
            var mkDocument = _fileNode.GetMkDocument();
            // GetMkDocument gives the document path; an empty path or one not found on disk rules
            // out the icon.
            if (string.IsNullOrEmpty(mkDocument) || !File.Exists(mkDocument))
            {
                return false;
            }
            return true;
        }
        //========================================================================================================================

        //========================================================================================================================
        bool HasIcon()
        {
            // The empty check runs first because a null key would make the dictionary throw; the
            // discarded value only tests membership.
            if (string.IsNullOrEmpty(_fileNode.FileName) || !_fileToIconMapper.TryGetValue(_fileNode.FileName, out int _))
            {
                return false;
            }
            return true;
        }
        //========================================================================================================================

        //========================================================================================================================
        int GetFileIconIndex()
        {
            int returnValue = NoFileIcon;
            // Same null guard as HasIcon, so a node without a file name gives NoFileIcon instead
            // of an exception.
            if (!string.IsNullOrEmpty(_fileNode.FileName))
            {
                if (_fileToIconMapper.ContainsKey(_fileNode.FileName))
                {
                    returnValue = _fileToIconMapper[_fileNode.FileName];
                }
            }
            return returnValue;
        }
        //========================================================================================================================
        #endregion
    }
}
