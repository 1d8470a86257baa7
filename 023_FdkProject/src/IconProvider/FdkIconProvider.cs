/*
 * Exported through MEF as an IIconProvider. File icon queries go to a new FdkFileIconProvider on
 * each call, and the dirty flag is ignored. Folders never get a custom icon.
 */
using System.ComponentModel.Composition;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Microsoft.VisualStudio.Project;

namespace Fdk.Project.IconProvider
{

    [Export(typeof(IIconProvider))]
    public class FdkIconProvider : IIconProvider
    {
        public bool HasValidFileIcon(FileNode fileNode, bool dirty)
        {
            return new FdkFileIconProvider(fileNode).HasValidFileIcon();
        }

        public object GetFileIconHandle(FileNode fileNode, bool dirty)
        {
            return new FdkFileIconProvider(fileNode).GetFileIconHandle();
        }

        public bool HasValidFolderIcon(FolderNode folderNode, bool open)
        {
            return false;
        }

        public object GetFolderIconHandle(FolderNode folderNode, bool open)
        {
            return null;
        }
    }
}
