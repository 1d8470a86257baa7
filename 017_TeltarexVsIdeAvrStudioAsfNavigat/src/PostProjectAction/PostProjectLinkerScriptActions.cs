/*
 * Base for post-project steps that change a project's linker scripts. Execute looks up the module
 * store for the project's device and toolchain, asks the subclass for linker script actions, and
 * stops if there are none; otherwise it runs them, lets the subclass patch the toolchain settings,
 * and then rewrites the framework config. The subclass records affected files and modules while
 * building its actions, and the config update reads them back, so GetLinkerScriptActions must run
 * first.
 */
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.PostProjectAction
{
    public abstract class PostProjectLinkerScriptActions : PostProjectActions, IFrameworkProjectFileModifier
    {
        #region Protected data members
        /// <summary>
        /// Modules recorded by the subclass during GetLinkerScriptActions;
        /// UpdateFrameworkConfigWithSelectedModules reads them later.
        /// </summary>
        protected List<Module> SelectedModules;
        #endregion

        #region Abstract functions
        public abstract IList<IModuleActionInfo> GetLinkerScriptActions(McuModuleStore mcuModuleStore);

        public abstract void PatchToolChain(EnvDTE.Project project);
        #endregion

        protected PostProjectLinkerScriptActions(EnvDTE.Project project, PostProjectActionState postProjectActionState)
            : base(project, postProjectActionState)
        {
            // All three lists start empty so subclasses can add to them without null checks.
            FilesImportedIntoProject = new List<Teltarex.VsIde.AvrStudio.Asf.ActionBase.ImportedFileInfo>();
            FilesDeletedFromProject = new List<string>();
            SelectedModules = new List<Module>();
        }

        public bool CanImportFiles
        {
            get { return true; }
        }

        public bool CanDeleteFiles
        {
            get { return true; }
        }

        public IList<Teltarex.VsIde.AvrStudio.Asf.ActionBase.ImportedFileInfo> FilesImportedIntoProject { get; private set; }
        public IList<string> FilesDeletedFromProject { get; private set; }

        public override void Execute()
        {
            var mcuModuleStore = AsfDistribution.GetMcuModuleStore(Project.GetDeviceName(), Project.GetToolchain(), Project);

            var linkerScripts = GetLinkerScriptActions(mcuModuleStore);
            // No actions means no toolchain patch and no framework config write either.
            if (linkerScripts.Count <= 0)
            {
                return;
            }

            ExecuteActions(linkerScripts);
            PatchToolChain(Project);
            UpdateFrameworkConfig();
        }

        protected void UpdateFrameworkConfig()
        {
            // Read
            var projectFrameworkConfig = ProjectFrameworkConfigReader.Read(Project);
            // Change
            ProjectFrameworkConfigManager.UpdateProjectFrameworkConfig(this, projectFrameworkConfig);
            // Runs after the manager update, between read and write, so the subclass's module
            // changes are saved in the same write.
            UpdateFrameworkConfigWithSelectedModules(projectFrameworkConfig);
            // Write
            ProjectFrameworkConfigWriter.Write(projectFrameworkConfig, Project);
        }
        #region IFrameworkProjectFileModifier Members

        public abstract void UpdateFrameworkConfigWithSelectedModules(ProjectFrameworkConfig projectFrameworkConfig);
        #endregion
    }
}
