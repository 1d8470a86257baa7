// Stand-in for the IDE (Teltarex Studio host): a MEF part that gives the project tree its file and folder icons.
using Microsoft.VisualStudio.Project;

namespace Teltarex.VsIde.AvrStudio.Project.Management
{
    public interface IIconProvider
    {
        bool HasValidFileIcon(FileNode fileNode, bool dirty);

        object GetFileIconHandle(FileNode fileNode, bool dirty);

        bool HasValidFolderIcon(FolderNode folderNode, bool open);

        object GetFolderIconHandle(FolderNode folderNode, bool open);
    }
}
