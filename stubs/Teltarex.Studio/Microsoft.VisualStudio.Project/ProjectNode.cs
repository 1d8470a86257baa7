// Stand-in for the IDE (Teltarex Studio host): the MPF project node, holding its MSBuild properties in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Shell.Interop;

namespace Microsoft.VisualStudio.Project
{
    public class ProjectNode : HierarchyNode
    {
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ProjectNode()
        {
            ID = VSConstants.VSITEMID_ROOT;
        }

        /// <summary>
        /// The property's value, or null when the project does not define it.
        /// </summary>
        public virtual string GetProjectProperty(string propertyName)
        {
            string value;
            return _properties.TryGetValue(propertyName, out value) ? value : null;
        }

        public virtual void SetProjectProperty(string propertyName, string propertyValue)
        {
            _properties[propertyName] = propertyValue;
        }

        /// <summary>Folder of the project file.</summary>
        public string ProjectFolder { get; set; }

        /// <summary>File name of the project file.</summary>
        public string ProjectFile { get; set; }

        /// <summary>The project's guid (ProjectGuid property); empty when it has none.</summary>
        public Guid ProjectIDGuid
        {
            get
            {
                Guid projectGuid;
                Guid.TryParse(GetProjectProperty("ProjectGuid"), out projectGuid);
                return projectGuid;
            }
        }

        /// <summary>Tells the views that the items under the node changed; the in-memory project has no view to refresh.</summary>
        public virtual void OnInvalidateItems(HierarchyNode parent)
        {
        }

        /// <summary>The MSBuild project that holds the node's properties.</summary>
        public MSBuildProject BuildProject => new MSBuildProject(this);

        /// <summary>The nodes selected in the project tree (the stand-in host sets them).</summary>
        public IList<HierarchyNode> SelectedNodes { get; } = new List<HierarchyNode>();

        public IList<HierarchyNode> GetSelectedNodes()
        {
            return SelectedNodes.ToList();
        }

        /// <summary>The project's EnvDTE.Project, whose Object is this node.</summary>
        public override object GetAutomationObject()
        {
            return new Automation.OAProject(this);
        }

        /// <summary>Adds the files (as file nodes) under the node with the given item id.</summary>
        public virtual int AddItem(uint itemIdLoc, VSADDITEMOPERATION op, string itemName, uint filesToOpen, string[] files, IntPtr dlgOwner, VSADDRESULT[] result)
        {
            var parent = NodeFromItemId(itemIdLoc);
            if (parent == null || files == null)
            {
                return VSConstants.E_INVALIDARG;
            }
            foreach (var file in files.Take((int)filesToOpen))
            {
                parent.AddChild(new FileNode(file));
            }
            if (result != null && result.Length > 0)
            {
                result[0] = VSADDRESULT.ADDRESULT_Success;
            }
            return VSConstants.S_OK;
        }

        /// <summary>Removes the node with the given item id from the project; result is 1 when removed.</summary>
        public virtual int RemoveItem(uint reserved, uint itemId, out int result)
        {
            var node = NodeFromItemId(itemId);
            result = node != null && node.Parent != null && node.Parent.Children.Remove(node) ? 1 : 0;
            return result == 1 ? VSConstants.S_OK : VSConstants.E_INVALIDARG;
        }

        /// <summary>The project's References node (created on first use).</summary>
        public ReferenceContainerNode GetReferenceContainer()
        {
            var container = Children.OfType<ReferenceContainerNode>().FirstOrDefault();
            if (container == null)
            {
                container = new ReferenceContainerNode();
                AddChild(container);
            }
            return container;
        }

        /// <summary>The project's guid (ProjectGuid property) for VSHPROPID_ProjectIDGuid.</summary>
        public virtual int GetGuidProperty(uint itemId, int propId, ref Guid guid)
        {
            Guid projectGuid;
            if (propId == (int)__VSHPROPID.VSHPROPID_ProjectIDGuid && Guid.TryParse(GetProjectProperty("ProjectGuid"), out projectGuid))
            {
                guid = projectGuid;
                return VSConstants.S_OK;
            }
            return VSConstants.E_NOTIMPL;
        }
    }
}
