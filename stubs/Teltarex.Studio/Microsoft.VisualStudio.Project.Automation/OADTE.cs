// Stand-in for the IDE (Teltarex Studio host): the automation (EnvDTE) root object; the host opens no editors, so no document is open.
using System;
using System.Collections;
using System.Linq;

namespace Microsoft.VisualStudio.Project.Automation
{
    public class OADTE : EnvDTE.DTE, EnvDTE.Documents
    {
        public EnvDTE.Documents Documents => this;

        /// <summary>
        /// Count is fixed at 0 and both enumerators yield nothing, where the real DTE Documents
        /// collection lists each open document.
        /// </summary>
        int EnvDTE.Documents.Count => 0;

        IEnumerator EnvDTE.Documents.GetEnumerator() => Enumerable.Empty<EnvDTE.Document>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => Enumerable.Empty<EnvDTE.Document>().GetEnumerator();

        /// <summary>
        /// From here on every DTE member throws NotSupportedException through NotAvailable, while
        /// the real automation object gives the IDE's name, windows, solution and so on.
        /// </summary>
        string EnvDTE.DTE.Name { get => throw NotAvailable(); }
        string EnvDTE.DTE.FileName { get => throw NotAvailable(); }
        string EnvDTE.DTE.Version { get => throw NotAvailable(); }
        object EnvDTE.DTE.CommandBars { get => throw NotAvailable(); }
        EnvDTE.Windows EnvDTE.DTE.Windows { get => throw NotAvailable(); }
        EnvDTE.Events EnvDTE.DTE.Events { get => throw NotAvailable(); }
        EnvDTE.AddIns EnvDTE.DTE.AddIns { get => throw NotAvailable(); }
        EnvDTE.Window EnvDTE.DTE.MainWindow { get => throw NotAvailable(); }
        EnvDTE.Window EnvDTE.DTE.ActiveWindow { get => throw NotAvailable(); }
        EnvDTE.vsDisplay EnvDTE.DTE.DisplayMode { get => throw NotAvailable(); set => throw NotAvailable(); }
        EnvDTE.Solution EnvDTE.DTE.Solution { get => throw NotAvailable(); }
        EnvDTE.Commands EnvDTE.DTE.Commands { get => throw NotAvailable(); }
        EnvDTE.SelectedItems EnvDTE.DTE.SelectedItems { get => throw NotAvailable(); }
        string EnvDTE.DTE.CommandLineArguments { get => throw NotAvailable(); }
        EnvDTE.DTE EnvDTE.DTE.DTE { get => throw NotAvailable(); }
        int EnvDTE.DTE.LocaleID { get => throw NotAvailable(); }
        EnvDTE.WindowConfigurations EnvDTE.DTE.WindowConfigurations { get => throw NotAvailable(); }
        EnvDTE.Document EnvDTE.DTE.ActiveDocument { get => throw NotAvailable(); }
        EnvDTE.Globals EnvDTE.DTE.Globals { get => throw NotAvailable(); }
        EnvDTE.StatusBar EnvDTE.DTE.StatusBar { get => throw NotAvailable(); }
        string EnvDTE.DTE.FullName { get => throw NotAvailable(); }
        bool EnvDTE.DTE.UserControl { get => throw NotAvailable(); set => throw NotAvailable(); }
        EnvDTE.ObjectExtenders EnvDTE.DTE.ObjectExtenders { get => throw NotAvailable(); }
        EnvDTE.Find EnvDTE.DTE.Find { get => throw NotAvailable(); }
        EnvDTE.vsIDEMode EnvDTE.DTE.Mode { get => throw NotAvailable(); }
        EnvDTE.ItemOperations EnvDTE.DTE.ItemOperations { get => throw NotAvailable(); }
        EnvDTE.UndoContext EnvDTE.DTE.UndoContext { get => throw NotAvailable(); }
        EnvDTE.Macros EnvDTE.DTE.Macros { get => throw NotAvailable(); }
        object EnvDTE.DTE.ActiveSolutionProjects { get => throw NotAvailable(); }
        EnvDTE.DTE EnvDTE.DTE.MacrosIDE { get => throw NotAvailable(); }
        string EnvDTE.DTE.RegistryRoot { get => throw NotAvailable(); }
        EnvDTE.DTE EnvDTE.DTE.Application { get => throw NotAvailable(); }
        EnvDTE.ContextAttributes EnvDTE.DTE.ContextAttributes { get => throw NotAvailable(); }
        EnvDTE.SourceControl EnvDTE.DTE.SourceControl { get => throw NotAvailable(); }
        bool EnvDTE.DTE.SuppressUI { get => throw NotAvailable(); set => throw NotAvailable(); }
        EnvDTE.Debugger EnvDTE.DTE.Debugger { get => throw NotAvailable(); }
        string EnvDTE.DTE.Edition { get => throw NotAvailable(); }
        void EnvDTE.DTE.Quit() => throw NotAvailable();
        object EnvDTE.DTE.GetObject(string Name) => throw NotAvailable();
        EnvDTE.Window EnvDTE.DTE.OpenFile(string ViewKind, string FileName) => throw NotAvailable();
        void EnvDTE.DTE.ExecuteCommand(string CommandName, string CommandArgs) => throw NotAvailable();
        EnvDTE.wizardResult EnvDTE.DTE.LaunchWizard(string VSZFile, ref object[] ContextParams) => throw NotAvailable();
        string EnvDTE.DTE.SatelliteDllPath(string Path, string Name) => throw NotAvailable();
        EnvDTE.Properties EnvDTE.DTE.get_Properties(string Category, string Page) => throw NotAvailable();
        bool EnvDTE.DTE.get_IsOpenFile(string ViewKind, string FileName) => throw NotAvailable();
        /// <summary>
        /// Documents.DTE and Documents.Parent throw in this stub too, where the real collection
        /// hands back the root DTE object.
        /// </summary>
        EnvDTE.DTE EnvDTE.Documents.DTE { get => throw NotAvailable(); }
        EnvDTE.DTE EnvDTE.Documents.Parent { get => throw NotAvailable(); }
        /// <summary>
        /// Getting, adding, opening, closing and saving documents all throw here, whatever their
        /// arguments.
        /// </summary>
        EnvDTE.Document EnvDTE.Documents.Item(object index) => throw NotAvailable();
        EnvDTE.Document EnvDTE.Documents.Add(string Kind) => throw NotAvailable();
        void EnvDTE.Documents.CloseAll(EnvDTE.vsSaveChanges Save) => throw NotAvailable();
        void EnvDTE.Documents.SaveAll() => throw NotAvailable();
        EnvDTE.Document EnvDTE.Documents.Open(string PathName, string Kind, bool ReadOnly) => throw NotAvailable();

        private static Exception NotAvailable() => new NotSupportedException("The stand-in host does not offer this member.");
    }
}
