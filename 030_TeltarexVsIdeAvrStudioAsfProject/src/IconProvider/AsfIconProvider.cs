namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.IconProvider
{
    using System.ComponentModel.Composition;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using Microsoft.VisualStudio.Project;
    using Microsoft.VisualStudio.Shell.Interop;

    /// <summary>
    /// Denotes the ASF icon provider.
    /// </summary>
    [Export(typeof(IIconProvider))]
    public class AsfIconProvider : IIconProvider
    {
        #region ProjectItems

        /// <summary>
        /// Determines whether [has valid file icon] for the given relative path.
        /// </summary>
        /// <param name="fileNode">Denotes the file node.</param>
        /// <param name="dirty">Denotes whether any file in folder is edited.</param>
        /// <returns>Flag which denotes the valid file icon information.</returns>
        public bool HasValidFileIcon(FileNode fileNode, bool dirty = false)
        {
            // The dirty argument is not passed on; the edited state is taken from the file tracker
            // instead.
            return new AsfFileIconProvider(fileNode).HasValidFileIcon();
        }

        /// <summary>
        /// Gets the file icon handle based on file icon index.
        /// </summary>
        /// <param name="fileNode">Denotes the file node.</param>
        /// <param name="dirty">Denotes whether any file in folder is edited.</param>
        /// <returns>Returns the file icon handle or null if a file icon doesn't exist</returns>
        public object GetFileIconHandle(FileNode fileNode, bool dirty = false)
        {
            // A new provider is created per call, so each request rechecks the tracker and the
            // file's extension.
            return new AsfFileIconProvider(fileNode).GetFileIconHandle();
        }
        #endregion
        #region Folder
        /// <summary>
        /// Determines whether this instance has valid icon for ASF folder.
        /// </summary>
        /// <param name="folderNode">Denotes the folder node.</param>
        /// <param name="open">Denotes whether folder is open or closed.</param>
        /// <returns>boolean value, that whether a validation icon exists or not</returns>
        public bool HasValidFolderIcon(FolderNode folderNode, bool open)
        {
            // Folder providers hold no state between calls, so each lookup rereads the project's
            // framework config.
            return new AsfFolderIconProvider(folderNode, open).HasValidFolderIcon();
        }

        /// <summary>
        /// Gets the folder icon handle for ASF folder.
        /// </summary>
        /// <param name="folderNode">Denotes the folder node.</param>
        /// <param name="open">Denotes whether folder is open or closed.</param>
        /// <returns>Folder icon handle</returns>
        public object GetFolderIconHandle(FolderNode folderNode, bool open)
        {
            return new AsfFolderIconProvider(folderNode, open).GetFolderIconHandle();
        }

        #endregion
    }
}
