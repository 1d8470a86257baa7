// Stand-in for the IDE (Teltarex Studio host): an MPF hierarchy node (item id, parent, children).
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.VisualStudio.Project
{
    public abstract class HierarchyNode
    {
        private static uint _lastId;

        protected HierarchyNode()
        {
            ID = ++_lastId;
        }

        public uint ID { get; protected set; }

        public HierarchyNode Parent { get; private set; }

        public IList<HierarchyNode> Children { get; } = new List<HierarchyNode>();

        public virtual string Url { get; protected set; }

        /// <summary>The node's MSBuild item (its Include and other metadata).</summary>
        public ProjectElement ItemNode { get; protected set; } = new ProjectElement();

        /// <summary>The name shown in the project tree: the file or folder name.</summary>
        public virtual string Caption => System.IO.Path.GetFileName((Url ?? string.Empty).TrimEnd('\\', '/'));

        /// <summary>The project node this node belongs to.</summary>
        public ProjectNode ProjectMgr => this as ProjectNode ?? Parent?.ProjectMgr;

        /// <summary>The node's EnvDTE automation object; null for nodes that have none.</summary>
        public virtual object GetAutomationObject()
        {
            return null;
        }

        /// <summary>Whether Close was called on the node.</summary>
        public bool IsClosed { get; private set; }

        public virtual void Close()
        {
            IsClosed = true;
        }

        /// <summary>Runs a command on the node; the plain node supports none.</summary>
        protected virtual int ExecCommandOnNode(System.Guid cmdGroup, uint cmd, uint nCmdexecopt, System.IntPtr pvaIn, System.IntPtr pvaOut)
        {
            return unchecked((int)0x80040100); // OLECMDERR_E_NOTSUPPORTED
        }

        /// <summary>What a double-click on the node does; the plain node does nothing.</summary>
        protected virtual void DoDefaultAction()
        {
        }

        public HierarchyNode FirstChild => Children.FirstOrDefault();

        public HierarchyNode NextSibling => Parent?.Children.SkipWhile(c => c != this).Skip(1).FirstOrDefault();

        public void AddChild(HierarchyNode node)
        {
            node.Parent = this;
            Children.Add(node);
        }

        /// <summary>This node or the descendant with the item id, or null.</summary>
        /// <summary>The node under this one (at any depth) whose Url is the given path, or null.</summary>
        public HierarchyNode FindChild(string name)
        {
            foreach (var child in Children)
            {
                if (string.Equals((child.Url ?? string.Empty).TrimEnd('\\', '/'), (name ?? string.Empty).TrimEnd('\\', '/'), System.StringComparison.OrdinalIgnoreCase))
                {
                    return child;
                }
                var found = child.FindChild(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public HierarchyNode NodeFromItemId(uint itemId)
        {
            return ID == itemId ? this : Children.Select(c => c.NodeFromItemId(itemId)).FirstOrDefault(n => n != null);
        }
    }
}
