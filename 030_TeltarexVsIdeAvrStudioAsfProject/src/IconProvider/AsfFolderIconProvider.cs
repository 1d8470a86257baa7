namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.IconProvider
{
    using System;
    using System.Linq;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Microsoft.VisualStudio.Project;
    using EnvDTE;
    using System.IO;
    using System.Drawing;

    /// <summary>
    /// Class that provides icons for ASF folders.
    /// </summary>
    public class AsfFolderIconProvider
    {
        /// <summary>
        /// Denotes the Asf type.
        /// </summary>
        public enum AsfFolderType
        {
            /// <summary>
            /// The none
            /// </summary>
            None,

            /// <summary>
            /// Configuration type
            /// </summary>
            Config,

            /// <summary>
            /// Asf type
            /// </summary>
            Asf
        }

        /// <summary>
        /// Value denoting that no icon is available.
        /// </summary>
        private const int NoImage = -1;

        /// <summary>
        /// Enumeration of folder icons.
        /// </summary>
        public enum IconIndex
        {
            /// <summary>
            /// Index of the ASF config open icon
            /// </summary>
            ConfigFolderOpen = 1,

            /// <summary>
            /// Index of the ASF config closed icon
            /// </summary>
            ConfigFolderClosed = 2,

            /// <summary>
            /// Index of the ASF folder open icon
            /// </summary>
            AsfFolderOpen = 3,

            /// <summary>
            /// Index of the ASF folder closed icon
            /// </summary>
            AsfFolderClosed = 4,

            /// <summary>
            /// Index of the ASF folder edited open icon
            /// </summary>
            AsfFolderEditedOpen = 5,

            /// <summary>
            /// Index of the ASF folder edited closed icon
            /// </summary>
            AsfFolderEditedClosed = 6,

            /// <summary>
            /// Index of the ASF config edited open icon
            /// </summary>
            ConfigFolderEditedOpen = 7,

            /// <summary>
            /// Index of the ASF config edited closed icon
            /// </summary>
            ConfigFolderEditedClosed = 8
        }

        /// <summary>
        /// Project node that will be asked for an icon handle.
        /// </summary>
        private readonly FolderNode _folderNode;

        /// <summary>
        /// Flag to indicate whether the Icon is for open folder or closed folder.
        /// </summary>
        private readonly bool _open;

        /// <summary>
        /// Flag to indicate whether any file in folder changed.
        /// </summary>
        private bool _edited;

        /// <summary>
        /// Initializes a new instance of the <see cref="AsfFolderIconProvider"/> class.
        /// </summary>
        /// <param name="folderNode">The folder node.</param>
        /// <param name="open">if set to <c>true</c> [open].</param>
        public AsfFolderIconProvider(FolderNode folderNode, bool open)
        {
            // The node and open flag are fixed for this instance; only the edited flag is
            // recomputed on each lookup.
            this._folderNode = folderNode;
            this._open = open;
        }

        /// <summary>
        /// Checks whether this folder node should return an icon handle for a folder icon.
        /// </summary>
        /// <returns>true if folder has a configuration icon or ASF icon, false otherwise</returns>
        public bool HasValidFolderIcon()
        {
            // This runs the full lookup, including reading the project's framework config and the
            // dirty check, so calling it and then GetFolderIconHandle does that work twice.
            if (this.GetFolderIconIndex() != NoImage)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the folder icon handle.
        /// </summary>
        /// <returns>Returns the folder icon handle or null if a folder icon doesn't exist</returns>
        public object GetFolderIconHandle()
        {
            // The index is recomputed here rather than cached, so the edited state reflects the
            // tracker at the moment the handle is requested.
            int iconIndex = this.GetFolderIconIndex();

            if (iconIndex != NoImage)
            {
                // Only indexes from IconIndex reach this call, since GetFolderIconIndex returns
                // either NoImage or one of those values.
                return GetFolderIconHandle(iconIndex);
            }
            return null;
        }

        /// <summary>
        /// Gets the folder icon handle.
        /// </summary>
        /// <param name="iconIndex">Index of the icon.</param>
        /// <returns>Returns the folder icon handle or null if there's an issue with getting the image</returns>
        private static object GetFolderIconHandle(int iconIndex)
        {
            Stream imageStream = null;
            // Each case maps one IconIndex value to an embedded .ico resource; an index with no
            // case leaves the stream null and the method returns null.
            switch (iconIndex)
            {
                case (int)IconIndex.ConfigFolderOpen:
                    // Resource names must match the embedded file path exactly, namespace
                    // included, or GetManifestResourceStream returns null and no icon is shown.
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FolderIcons.asf-config-open.ico");
                    break;
                case (int)IconIndex.ConfigFolderClosed:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FolderIcons.asf-config-closed.ico");
                    break;
                case (int)IconIndex.AsfFolderOpen:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FolderIcons.asf-folder-open.ico");
                    break;
                case (int)IconIndex.AsfFolderClosed:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FolderIcons.asf-folder-closed.ico");
                    break;
                case (int)IconIndex.AsfFolderEditedOpen:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FolderIcons.asf-folder-open-red.ico");
                    break;
                case (int)IconIndex.AsfFolderEditedClosed:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FolderIcons.asf-folder-closed-red.ico");
                    break;
                case (int)IconIndex.ConfigFolderEditedOpen:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FolderIcons.asf-config-open-red.ico");
                    break;
                case (int)IconIndex.ConfigFolderEditedClosed:
                    imageStream = typeof(AsfIconProvider).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Resources.FolderIcons.asf-config-closed-red.ico");
                    break;
            }

            // A null stream means the resource was not found, so the tree keeps its default icon.
            if (imageStream != null)
            {
                // The image needs its stream until GetHicon has made the icon, so the stream is
                // closed only after that.
                Image imageHandle = Image.FromStream(imageStream);
                // GetHicon creates a native icon handle that the caller receives as an object.
                var iconHandle = ((Bitmap)imageHandle).GetHicon();
                imageStream.Close();
                return iconHandle;
            }
            return null;
        }

        /// <summary>
        /// Returns the FolderIcon Index based on the Relative path of the File
        /// </summary>
        /// <returns>Index of the icon mapping to the file</returns>
        private int GetFolderIconIndex()
        {
            int folderImageIndex = NoImage;
            // The folder's virtual name is matched against framework source and config
            // directories, so only folders under those prefixes can get a special icon.
            var folderType = GetFolderType(_folderNode.VirtualNodeName);

            // Both conditions must hold: the name must fall under a known directory, and the
            // project's imported-file record must contain a key that includes this folder name.
            if (folderType != AsfFolderType.None && HasAsfFolder(_folderNode))
            {
                // The edited flag is stored on the instance so the chosen icon matches the latest
                // dirty state from the tracker.
                this._edited = this.CheckFolderForEdit(this._folderNode);
                folderImageIndex = GetFolderIconIndex(folderType, this._open, this._edited);
            }

            return folderImageIndex;
        }

        /// <summary>
        /// Check if the folder has any file is edited.
        /// </summary>
        /// <param name="folderNode">Denotes the FolderNode.</param>
        /// <returns>Denotes whether folder has edited file or not.</returns>
        private bool CheckFolderForEdit(FolderNode folderNode)
        {
            return AsfFileTracker.Instance.IsFolderDirty(folderNode);
        }

        /// <summary>
        /// Gets the type of the folder.
        /// This method will check whether the constructed relative folder path is present in ASF or configuration folder path.
        /// </summary>
        /// <param name="folderName">Name of the folder.</param>
        /// <returns>
        /// The folder icon type
        /// </returns>
        public static AsfFolderType GetFolderType(string folderName)
        {
            // Separators are normalised on both sides so the StartsWith checks compare paths
            // written with the same separator.
            folderName = folderName.ReplaceWithAltDirectorySeparator();
            var assetDirectoryNames = AsfDistributionManager.Instance.GetSourceDirectoryNames();

            // Source directories are tested before config directories, so a folder matching both
            // is reported as Asf.
            if (assetDirectoryNames.Any(sourceDirectoryName => folderName.StartsWith(sourceDirectoryName.ReplaceWithAltDirectorySeparator())))
            {
                return AsfFolderType.Asf;
            }

            // StartsWith is case-sensitive here, so a folder name that differs only in case from a
            // config directory is not matched.
            if (AsfDistributionManager.Instance.GetConfigDirectoryNames().Any(configDirectoryName => folderName.StartsWith(configDirectoryName.ReplaceWithAltDirectorySeparator())))
            {
                return AsfFolderType.Config;
            }

            return AsfFolderType.None;
        }

        /// <summary>
        /// Gets the folder icon index.
        /// </summary>
        /// <param name="asfFolderType">Whether ASF root folder or configuration file</param>
        /// <param name="open">Whether open folder icon or closed</param>
        /// <param name="asfEdited">Whether folder edited information.</param>
        /// <returns>The folder icon index</returns>
        private static int GetFolderIconIndex(AsfFolderType asfFolderType, bool open, bool asfEdited)
        {
            int index = NoImage;
            // Each folder type maps to four icons chosen by open and edited; for example a closed,
            // edited config folder gives ConfigFolderEditedClosed, which is 8.
            if (asfFolderType == AsfFolderType.Config)
            {
                if (open)
                {
                    index = asfEdited ? (int)IconIndex.ConfigFolderEditedOpen : (int)IconIndex.ConfigFolderOpen;
                }
                else
                {
                    index = asfEdited ? (int)IconIndex.ConfigFolderEditedClosed : (int)IconIndex.ConfigFolderClosed;
                }
            }
            else if (asfFolderType == AsfFolderType.Asf)
            {
                if (open)
                {
                    index = asfEdited ? (int)IconIndex.AsfFolderEditedOpen : (int)IconIndex.AsfFolderOpen;
                }
                else
                {
                    index = asfEdited ? (int)IconIndex.AsfFolderEditedClosed : (int)IconIndex.AsfFolderClosed;
                }
            }

            // Any folder type other than Config or Asf, including None, yields NoImage.
            return index;
        }

        /// <summary>
        /// Determines whether the specified project node is ASF folder.
        /// </summary>
        /// <param name="folderNode">Denotes the folder node.</param>
        /// <returns>Boolean flag which denotes whether File node is an ASF folder or not.</returns>
        private static bool HasAsfFolder(FolderNode folderNode)
        {
            // The framework config is read from the project's automation object on every call, so
            // the result follows the current imported-file record.
            return IsAAsfItem(ProjectFrameworkConfigReader.Read((((HierarchyNode)(folderNode))
                    .ProjectMgr.GetAutomationObject() as Project).GetAppBuilderFrameworkConfigXml()), folderNode.VirtualNodeName);
        }

        /// <summary>
        /// Determines whether [is a asf item] [the specified frameworkconfigobject].
        /// </summary>
        /// <param name="frameworkconfigobject">The frameworkconfigobject.</param>
        /// <param name="folderName">Name of the folder.</param>
        /// <returns>
        ///   <c>true</c> if [is a asf item] [the specified frameworkconfigobject]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsAAsfItem(ProjectFrameworkConfig frameworkconfigobject, string folderName)
        {
            // If the given folder name is null or empty, then return false, as this we cannot determine
            // whether it is an ASF folder or not.
            if (string.IsNullOrEmpty(folderName))
            {
                // An empty or null name cannot be matched against imported file keys, so it is
                // never treated as a framework item.
                return false;
            }

            // A missing config or missing imported-file map means nothing was imported, so no
            // folder counts as a framework item.
            if (frameworkconfigobject == null || frameworkconfigobject.ImportedFiles == null)
            {
                return false;
            }

            bool returnVal = false;

            foreach (var importedFile in frameworkconfigobject.ImportedFiles)
            {
                folderName = folderName.ReplaceWithAltDirectorySeparator();
                // The match is a substring test on each imported key; for example a folder named
                // "src" matches a key "src/asf/common/main.c", and also any key that merely
                // contains "src".
                if (importedFile.Key.Contains(folderName))
                {
                    returnVal = true;
                    break;
                }
            }

            return returnVal;
        }
    }
}
