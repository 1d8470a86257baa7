// Stand-in for the IDE (Teltarex Studio host): the automation (EnvDTE) view of an MPF project node.
using System;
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

        public string Name { get => throw NotAvailable(); set => throw NotAvailable(); }
        public string FileName => throw NotAvailable();
        public bool IsDirty { get => throw NotAvailable(); set => throw NotAvailable(); }
        public Projects Collection => throw NotAvailable();
        public void SaveAs(string NewFileName) => throw NotAvailable();
        public DTE DTE => throw NotAvailable();
        public string Kind => throw NotAvailable();
        public ProjectItems ProjectItems => throw NotAvailable();
        public Properties Properties => throw NotAvailable();
        public string UniqueName => throw NotAvailable();
        public object get_Extender(string ExtenderName) => throw NotAvailable();
        public object ExtenderNames => throw NotAvailable();
        public string ExtenderCATID => throw NotAvailable();
        public string FullName => throw NotAvailable();
        public bool Saved { get => throw NotAvailable(); set => throw NotAvailable(); }
        public ConfigurationManager ConfigurationManager => throw NotAvailable();
        public Globals Globals => throw NotAvailable();
        public void Save(string FileName = "") => throw NotAvailable();
        public ProjectItem ParentProjectItem => throw NotAvailable();
        public CodeModel CodeModel => throw NotAvailable();
        public void Delete() => throw NotAvailable();

        private static Exception NotAvailable()
        {
            return new NotSupportedException("The stand-in project offers only its project node.");
        }
    }
}
