// Stand-in for the IDE (Teltarex Studio host): the automation (EnvDTE) view of an MPF project node.
using System;
using System.IO;
using EnvDTE;

namespace Microsoft.VisualStudio.Project.Automation
{
    /// <summary>
    /// Hands the project node on as EnvDTE.Project.Object; the members nothing here calls are not available.
    /// </summary>
    public class OAProject : EnvDTE.Project
    {
        private readonly ProjectNode _project;

        public OAProject(ProjectNode project)
        {
            _project = project;
        }

        public object Object => _project;

        public string Name { get => (_project as Teltarex.VsIde.AvrStudio.Project.Management.AvrProjectNode)?.ProjectName; set => throw NotAvailable(); }
        public string FileName => FullName;
        public bool IsDirty { get => throw NotAvailable(); set => throw NotAvailable(); }
        public Projects Collection => throw NotAvailable();
        public void SaveAs(string NewFileName) => throw NotAvailable();
        public DTE DTE { get; } = new OADTE();
        public string Kind => throw NotAvailable();
        public ProjectItems ProjectItems => new OAProjectItems(this, _project);
        /// <summary>The project's "FullPath": its folder, ending with a separator.</summary>
        public Properties Properties => new OAProperties(new OAProperty("FullPath", () => Path.GetDirectoryName(FullName) + Path.DirectorySeparatorChar, null));
        public string UniqueName => throw NotAvailable();
        public object get_Extender(string ExtenderName) => throw NotAvailable();
        public object ExtenderNames => throw NotAvailable();
        public string ExtenderCATID => throw NotAvailable();
        /// <summary>The project file: the project's name with ".cproj" in its folder.</summary>
        public string FullName
        {
            get
            {
                var node = (Teltarex.VsIde.AvrStudio.Project.Management.AvrProjectNode)_project;
                return Path.Combine(node.ProjectFolder, node.ProjectName + ".cproj");
            }
        }
        public bool Saved { get => throw NotAvailable(); set => throw NotAvailable(); }
        public ConfigurationManager ConfigurationManager => throw NotAvailable();
        public Globals Globals => throw NotAvailable();
        /// <summary>The project's items and properties live in its node and its files are on disk already: nothing is left to write.</summary>
        public void Save(string FileName = "")
        {
        }
        public ProjectItem ParentProjectItem => throw NotAvailable();
        public CodeModel CodeModel => throw NotAvailable();
        public void Delete() => throw NotAvailable();

        private static Exception NotAvailable()
        {
            return new NotSupportedException("The stand-in project offers only its project node.");
        }
    }
}
