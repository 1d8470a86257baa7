// Stand-in for the IDE (Teltarex Studio host): an MPF folder node over a folder on disk.
namespace Microsoft.VisualStudio.Project
{
    public class FolderNode : HierarchyNode
    {
        public FolderNode(string path)
        {
            Url = path;
            ItemNode.SetMetadata(ProjectFileConstants.Include, path);
            ItemNode.ItemName = "Folder";
        }

        /// <summary>The folder's path below the project node, e.g. "src\\asf".</summary>
        public string VirtualNodeName => Parent == null || Parent is ProjectNode ? Caption : System.IO.Path.Combine(((FolderNode)Parent).VirtualNodeName, Caption);
    }
}
