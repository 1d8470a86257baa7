// Stand-in for the IDE (Teltarex Studio host): the automation (EnvDTE) view of a file or folder node.
using System;
using System.IO;

namespace Microsoft.VisualStudio.Project.Automation
{
    public class OAProjectItem : EnvDTE.ProjectItem
    {
        private const string FolderKind = "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}";
        private const string FileKind = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";
        private readonly OAProject _project;
        private readonly HierarchyNode _node;

        public OAProjectItem(OAProject project, HierarchyNode node)
        {
            _project = project;
            _node = node;
        }

        public string Name { get => _node.Caption; set => throw NotAvailable(); }

        public string Kind => _node is FolderNode ? FolderKind : FileKind;

        public object Object => _node;

        public EnvDTE.ProjectItems ProjectItems => new OAProjectItems(_project, _node);

        public EnvDTE.ProjectItems Collection => new OAProjectItems(_project, _node.Parent);

        /// <summary>The item's "FullPath", "BuildAction" (kept in the item's metadata) and "IsNonMemberItem" (false: a node is a project member).</summary>
        public EnvDTE.Properties Properties => new OAProperties(new OAProperty("FullPath", () => _node.Url, null), new OAProperty("IsNonMemberItem", () => false, null),
            new OAProperty("BuildAction", () => ParseBuildAction(_node.ItemNode.GetMetadata("BuildAction")), value => _node.ItemNode.SetMetadata("BuildAction", value.ToString())));

        public short FileCount => 1;

        public string get_FileNames(short index) => _node.Url;

        public EnvDTE.Project ContainingProject => _project;

        /// <summary>Takes the item out of the project; the file stays on disk.</summary>
        public void Remove()
        {
            _node.Parent.Children.Remove(_node);
        }

        /// <summary>Takes the item out of the project and deletes it from disk.</summary>
        public void Delete()
        {
            Remove();
            if (_node is FolderNode)
            {
                if (Directory.Exists(_node.Url)) Directory.Delete(_node.Url, true);
            }
            else
            {
                File.Delete(_node.Url);
            }
        }

        bool EnvDTE.ProjectItem.IsDirty { get => throw NotAvailable(); set => throw NotAvailable(); }
        EnvDTE.DTE EnvDTE.ProjectItem.DTE { get => throw NotAvailable(); }
        object EnvDTE.ProjectItem.ExtenderNames { get => throw NotAvailable(); }
        string EnvDTE.ProjectItem.ExtenderCATID { get => throw NotAvailable(); }
        bool EnvDTE.ProjectItem.Saved { get => throw NotAvailable(); set => throw NotAvailable(); }
        EnvDTE.ConfigurationManager EnvDTE.ProjectItem.ConfigurationManager { get => throw NotAvailable(); }
        EnvDTE.FileCodeModel EnvDTE.ProjectItem.FileCodeModel { get => throw NotAvailable(); }
        EnvDTE.Document EnvDTE.ProjectItem.Document { get => throw NotAvailable(); }
        EnvDTE.Project EnvDTE.ProjectItem.SubProject { get => throw NotAvailable(); }
        bool EnvDTE.ProjectItem.SaveAs(string NewFileName) => throw NotAvailable();
        EnvDTE.Window EnvDTE.ProjectItem.Open(string ViewKind) => throw NotAvailable();
        void EnvDTE.ProjectItem.ExpandView() => throw NotAvailable();
        void EnvDTE.ProjectItem.Save(string FileName) => throw NotAvailable();
        bool EnvDTE.ProjectItem.get_IsOpen(string ViewKind) => throw NotAvailable();
        object EnvDTE.ProjectItem.get_Extender(string ExtenderName) => throw NotAvailable();

        private static Exception NotAvailable() => new NotSupportedException("The stand-in project does not offer this member.");

        /// <summary>The item's build action as the project system gives it: None when the item names none.</summary>
        private static BuildAction ParseBuildAction(string value)
        {
            BuildAction action;
            return System.Enum.TryParse(value, out action) ? action : BuildAction.None;
        }
    }
}
