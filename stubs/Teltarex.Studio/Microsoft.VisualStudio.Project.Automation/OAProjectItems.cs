// Stand-in for the IDE (Teltarex Studio host): the automation (EnvDTE) view of the items below a project or folder node.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Project.Management;

namespace Microsoft.VisualStudio.Project.Automation
{
    /// <summary>
    /// The file and folder nodes below a node; adding an item adds a node (and the folder on disk).
    /// </summary>
    public class OAProjectItems : EnvDTE.ProjectItems
    {
        private readonly OAProject _project;
        private readonly HierarchyNode _node;

        public OAProjectItems(OAProject project, HierarchyNode node)
        {
            _project = project;
            _node = node;
        }

        /// <summary>The folder on disk that holds the items.</summary>
        internal string FolderPath => _node is ProjectNode ? Path.GetDirectoryName(_project.FullName) : _node.Url;

        public int Count => Items().Count();

        public IEnumerator GetEnumerator() => Items().ToList().GetEnumerator();

        /// <summary>The item at the 1-based index, or the item with the name.</summary>
        public EnvDTE.ProjectItem Item(object index)
        {
            var items = Items().ToList();
            return index is int ? items[(int)index - 1] : items.FirstOrDefault(i => string.Equals(i.Name, (string)index, StringComparison.OrdinalIgnoreCase));
        }

        public EnvDTE.ProjectItem AddFromFile(string FileName)
        {
            var node = _project.Object is AvrProjectNode ? new AvrFileNode(FileName) : new FileNode(FileName);
            _node.AddChild(node);
            return new OAProjectItem(_project, node);
        }

        public EnvDTE.ProjectItem AddFromFileCopy(string FilePath)
        {
            string target = Path.Combine(FolderPath, Path.GetFileName(FilePath));
            File.Copy(FilePath, target, true);
            return AddFromFile(target);
        }

        public EnvDTE.ProjectItem AddFolder(string Name, string Kind)
        {
            string path = Path.Combine(FolderPath, Name);
            Directory.CreateDirectory(path);
            var node = _project.Object is AvrProjectNode ? new AvrFolderNode(path) : new FolderNode(path);
            _node.AddChild(node);
            return new OAProjectItem(_project, node);
        }

        public EnvDTE.Project ContainingProject => _project;

        private System.Collections.Generic.IEnumerable<OAProjectItem> Items()
        {
            return _node.Children.Where(c => c is FileNode || c is FolderNode).Select(c => new OAProjectItem(_project, c));
        }

        object EnvDTE.ProjectItems.Parent { get => throw NotAvailable(); }
        EnvDTE.DTE EnvDTE.ProjectItems.DTE { get => throw NotAvailable(); }
        string EnvDTE.ProjectItems.Kind { get => throw NotAvailable(); }
        EnvDTE.ProjectItem EnvDTE.ProjectItems.AddFromTemplate(string FileName, string Name) => throw NotAvailable();
        EnvDTE.ProjectItem EnvDTE.ProjectItems.AddFromDirectory(string Directory) => throw NotAvailable();

        private static Exception NotAvailable() => new NotSupportedException("The stand-in project does not offer this member.");
    }
}
