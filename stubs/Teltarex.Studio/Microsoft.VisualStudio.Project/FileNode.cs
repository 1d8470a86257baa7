// Stand-in for the IDE (Teltarex Studio host): an MPF file node over a file on disk.
namespace Microsoft.VisualStudio.Project
{
    public class FileNode : HierarchyNode
    {
        public FileNode(string path)
        {
            Url = path;
            ItemNode.SetMetadata(ProjectFileConstants.Include, path);
        }

        public FileNode(ProjectNode root, ProjectElement element)
        {
            ItemNode = element;
            Url = element.GetFullPathForElement();
        }

        public string FileName => System.IO.Path.GetFileName(Url);

        public string GetMkDocument()
        {
            return Url;
        }
    }
}
