/*
 * Supplies the ASF explorer tree with its nodes: one per loaded project that qualifies, one per
 * top-level module selected in a project, and one per module a given module depends on; item nodes
 * are left to derived classes. Module data comes from a ModuleSelectionWizardPresenter, of which
 * one instance is cached in Presenter and rebuilt whenever a different project is requested.
 * Modules of element type BsActivity or BoardPart are not listed themselves but replaced,
 * recursively, by the modules they list as top-level dependencies, and duplicates are dropped,
 * keeping the first seen. The lookup helpers find a ModuleInfo by identifier directly or by
 * searching dependency chains.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Providers;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Teltarex.VsIde.AvrStudio.Asf.Common.AppBuilder;
using System.IO.Compression;
using Teltarex.Studio.Services;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator
{
    using Project = EnvDTE.Project;
    public class AsfExplorerViewProviderBase : IAsfExplorerProvider
    {
        /// <summary>
        /// Cache for the presenter of the last project queried; GetModuleSelectionWizardPresenter
        /// reuses it only when its Project is the same object as the requested one, and the public
        /// setter lets a caller supply or replace it.
        /// </summary>
        IModuleSelectionWizardPresenter presenter = null;
        public IModuleSelectionWizardPresenter Presenter
        {
            get
            {
                return presenter;
            }
            set
            {
                presenter = value;
            }
        }
        #region IAsfExplorerProvider Members

        public virtual IDictionary<ModuleIdentifier, ModuleInfo> GetAvailableModules(Project project)
        {
            // Builds or reuses the cached presenter for this project before asking it; derived
            // classes may override this, and GetAvailableModuleInfo searches whatever the override
            // returns.
            return this.GetModuleSelectionWizardPresenter(project).GetAvailableModules(String.Empty);
        }

        /// <summary>
        /// Retrieves AsfExplorerProjectNodes for the loaded projects that can be shown in the explorer.
        /// </summary>
        /// <returns>List of nodes</returns>
        public virtual IEnumerable<AsfExplorerProjectNode> GetAsfExplorerProjectNodes()
        {
            List<AsfExplorerProjectNode> projectNodes = new List<AsfExplorerProjectNode>();

            string projectLanguage;
            foreach (Project project in ProjectUtilities.GetLoadedProjects)
            {
                // The debugging and build checks are global, so during a debug session or a build
                // every project is skipped and the list comes back empty.
                if(!ProjectUtilities.IsAcmeProject(project)
                    && !project.IsProjectUnloaded()
                    && ProjectUtilities.HasProgrammingLanguage(project,out projectLanguage)
                    && AppBuilderCompatibility.IsDeviceSupportedByAsf(project) 
                    && !ProjectUtilities.IsDebuggingMode()
                    && !ProjectUtilities.IsBuildInProgress())
                { 
                    var node = new AsfExplorerProjectNode(project.Name, project);
                    projectNodes.Add(node);
                }
            }

            return projectNodes;
        }

        /// <summary>
        /// Retrieves all AsfExplorerModuleNodes for the top-level modules of an assembled project.
        /// </summary>
        /// <returns>List of nodes</returns>
        public virtual IEnumerable<AsfExplorerModuleNode> GetAsfExplorerTopLevelModuleNodes(Project dteProject, IAsfExplorerTreeNode parent)
        {
            var moduleNodes = new List<AsfExplorerModuleNode>();

            // Unloaded projects yield an empty list without a presenter being built for them.
            if (dteProject.IsProjectUnloaded())
            {
                return moduleNodes;
            }

            // Board parts and activities have already been replaced by their dependencies here, so
            // each node is built for an ordinary module.
            foreach (var nextModuleInfo in this.GetSelectedTopLevelModules(dteProject))
            {
                ModuleInfo moduleInfo = nextModuleInfo.Value;

                var moduleNode = new AsfExplorerModuleNode(
                    moduleInfo.ModuleId,
                    moduleInfo.ModuleProxy.AsfDistribution.ContentId, 
                    parent, 
                    moduleInfo.ModuleName, 
                    dteProject, 
                    moduleInfo.ModuleType, 
                    moduleInfo.Configurations, 
                    moduleInfo.CurrentConfiguration, 
                    false);

                moduleNodes.Add(moduleNode);
            }

            return moduleNodes;
        }

        /// <summary>
        /// Retrieves all AsfDependentModuleNodes for the dependent modules of an assembled module.
        /// </summary>
        /// <returns>List of nodes</returns>
        public virtual IEnumerable<AsfExplorerDependentModuleNode> GetAsfExplorerDependentModuleNodes(string moduleId, string contentId, Project dteProject, IAsfExplorerTreeNode parent)
        {
            var moduleNodes = new List<AsfExplorerDependentModuleNode>();

            if (dteProject.IsProjectUnloaded())
            {
                return moduleNodes;
            }

            // Results are keyed by module ID alone, so two dependencies with the same ID but
            // different content IDs collapse into the first one.
            foreach (var nextModuleInfo in this.GetDependentModules(dteProject, moduleId, contentId))
            {
                ModuleInfo moduleInfo = nextModuleInfo.Value;

                var moduleNode = new AsfExplorerDependentModuleNode(
                    moduleInfo.ModuleId,
                    moduleInfo.ModuleProxy.AsfDistribution.ContentId, 
                    parent, 
                    moduleInfo.ModuleName, 
                    dteProject, 
                    moduleInfo.ModuleType, 
                    moduleInfo.Configurations, 
                    moduleInfo.CurrentConfiguration, 
                    false);

                moduleNodes.Add(moduleNode);
            }

            return moduleNodes;
        }

        /// <summary>
        /// Retrieves all AsfExplorerItemNodes for an assembled module.
        /// </summary>
        /// <returns>List of nodes</returns>
        public virtual IEnumerable<AsfExplorerItemNode> GetAsfExplorerAsfItemNodes(string moduleId, string contentId, string projectPath, IAsfExplorerTreeNode parent)
        {
            // The base has no item data: a derived class must override this, and any call that
            // reaches the base throws.
            throw new Exception("Should have an implementation in the derived class");
        }

        protected void OpenFileInEditor(string fullFrameworkSourcePath)
        {
            EnvDTE.DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            // Nothing happens when the DTE service is unavailable or the file does not exist; Open
            // uses the "Auto" view kind and does not open the file read-only.
            if (dte != null && File.Exists(fullFrameworkSourcePath))
            {
                dte.Documents.Open(fullFrameworkSourcePath, "Auto", false);
            }
        }
        #endregion

        #region ModuleSelectionWizard Lists retrieval
        /// <summary>
        /// Retrieves all selected top-level modules, replacing board and activity modules by their dependent modules.
        /// </summary>
        protected IDictionary<ModuleIdentifier, ModuleInfo> GetSelectedTopLevelModules(Project dteProject)
        {
            // Keyed by module ID plus content ID; the first entry for a key wins, so a module
            // reached both directly and through a board part keeps whichever came first in the
            // presenter's order.
            IDictionary<ModuleIdentifier, ModuleInfo> selectedModules = new Dictionary<ModuleIdentifier, ModuleInfo>();

            if (dteProject.IsProjectUnloaded())
            {
                return selectedModules;
            }

            var presenter = this.GetModuleSelectionWizardPresenter(dteProject);

            foreach (var item in presenter.GetSelectedModules(String.Empty))
            {
                // Example: a selected board part listing modules X and Y as top-level dependencies
                // contributes X and Y instead of itself; if X was already added by an earlier
                // item, only Y is added.
                if (item.Value.ModuleProxy.ModuleElementType == ModuleElementType.BsActivity ||
                    item.Value.ModuleProxy.ModuleElementType == ModuleElementType.BoardPart)
                {
                    var dependentModuleInfoList = GetDependentModuleInfoList(item.Value, presenter);

                    foreach (var currentModuleInfo in dependentModuleInfoList)
                    {
                        ModuleIdentifier mId = new ModuleIdentifier(currentModuleInfo.ModuleId,
                            currentModuleInfo.ModuleProxy.AsfDistribution.ContentId);

                        if (!selectedModules.ContainsKey(mId))
                        {
                            selectedModules[mId] = currentModuleInfo;
                        }
                    }
                }
                else
                {
                    if (!selectedModules.ContainsKey(item.Key))
                    {
                        selectedModules.Add(item);
                    }
                }
            }

            return selectedModules;
        }

        protected IDictionary<string, ModuleInfo> GetDependentModules(Project dteProject, string moduleId, string contentId)
        {
            // Unlike GetSelectedTopLevelModules, this map is keyed by module ID only, so the
            // content ID plays no part in removing duplicates.
            IDictionary<string, ModuleInfo> selectedDependentModules = new Dictionary<string, ModuleInfo>();

            if (dteProject.IsProjectUnloaded())
            {
                return selectedDependentModules;
            }

            var presenter = this.GetModuleSelectionWizardPresenter(dteProject);

            var moduleInfos = presenter.GetDependsOnModules(moduleId, contentId);

            foreach (var item in moduleInfos)
            {
                if (item.ModuleProxy.ModuleElementType == ModuleElementType.BsActivity ||
                    item.ModuleProxy.ModuleElementType == ModuleElementType.BoardPart)
                {
                    var dependentModuleInfoList = GetDependentModuleInfoList(item, presenter);

                    foreach (var currentModuleInfo in dependentModuleInfoList)
                    {
                        if (!selectedDependentModules.ContainsKey(currentModuleInfo.ModuleId))
                        {
                            selectedDependentModules.Add(currentModuleInfo.ModuleId, currentModuleInfo);
                        }
                    }
                }
                else
                {
                    if (!selectedDependentModules.ContainsKey(item.ModuleId))
                    {
                        selectedDependentModules.Add(item.ModuleId, item);
                    }
                }
            }

            return selectedDependentModules;
        }

        protected IModuleSelectionWizardPresenter GetModuleSelectionWizardPresenter(Project dteProject)
        {
            // == on the Project interface is a reference comparison; only one presenter is cached,
            // so alternating between two projects builds a new one each time.
            if ((Presenter != null) && (Presenter.Project == dteProject))
            {
                return Presenter;
            }
            else
            {
                var newPresenter = new ModuleSelectionWizardPresenter(dteProject, null, null);
                // Initialize runs before the presenter is cached and returned, so a presenter
                // created here has always been initialized when a caller gets it.
                newPresenter.Initialize();
                Presenter = newPresenter;
                return Presenter;
            }
        }
        #endregion

        #region GetModuleInfo
        protected IDictionary<ModuleIdentifier, ModuleInfo> GetSelectedModules(Project project)
        {
            return  GetModuleSelectionWizardPresenter(project).GetSelectedModules(String.Empty);
        }

        /// <summary>
        /// result must be null on entry: it is left unchanged when nothing matches, and a non-null
        /// value stops the search after the first module. The fallback search below matches on
        /// moduleId only and ignores contentId.
        /// </summary>
        protected void GetAvailableModuleInfo(string moduleId, string contentId, Project project, ref ModuleInfo result)
        {
            var availableModules = this.GetAvailableModules(project);

            ModuleIdentifier moduleIdentifier = new ModuleIdentifier(moduleId, contentId);
            if (availableModules.ContainsKey(moduleIdentifier))
            {
                result = availableModules[moduleIdentifier];
                return;
            }

            // If moduleIdentifier not contained, check the dependent modules recursive for a matching dependent moduleInfo
            foreach (var nextModuleInfo in availableModules)
            {
                // Searches the dependency chain of each available module depth first, stopping at
                // the first module whose search has set result.
                this.GetModuleInfoFromDependentModules(nextModuleInfo.Value.ModuleId, nextModuleInfo.Value.ModuleProxy.AsfDistribution.ContentId, moduleId, project, ref result);

                if (result != null)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Same lookup as GetAvailableModuleInfo but over the project's selected modules, with the
        /// same rule that result must be null on entry.
        /// </summary>
        protected void GetSelectedModuleInfo(string moduleId, string contentId, Project project, ref ModuleInfo result)
        {
            var selectedModules = this.GetSelectedModules(project);

            ModuleIdentifier moduleIdentifier = new ModuleIdentifier(moduleId, contentId);
            if (selectedModules.ContainsKey(moduleIdentifier))
            {
                result = selectedModules[moduleIdentifier];
                return;
            }

            // If moduleIdentifier not contained, check the dependent modules recursive for a matching dependent moduleInfo
            foreach (var nextModuleInfo in selectedModules)
            {
                this.GetModuleInfoFromDependentModules(nextModuleInfo.Value.ModuleId, nextModuleInfo.Value.ModuleProxy.AsfDistribution.ContentId, moduleId, project, ref result);

                if (result != null)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Depth-first walk: each dependency is compared with expectedModuleId and, if it does not
        /// match, its own dependencies are searched. Each level builds its map through
        /// GetDependentModules, so board parts and activities are already flattened, and the cached
        /// presenter is reused because the project stays the same.
        /// </summary>
        private void GetModuleInfoFromDependentModules(string moduleId, string contentId, string expectedModuleId, Project project, ref ModuleInfo result)
        {
            foreach (var nextModuleInfo in this.GetDependentModules(project, moduleId, contentId))
            {
                if (nextModuleInfo.Value.ModuleId == expectedModuleId)
                {
                    result = nextModuleInfo.Value;
                    return;
                }

                  GetModuleInfoFromDependentModules(nextModuleInfo.Value.ModuleId, nextModuleInfo.Value.ModuleProxy.AsfDistribution.ContentId, expectedModuleId, project, ref result);
            }
        }

        /// <summary>
        /// Returns an empty list for a null moduleInfo and skips IDs for which GetModuleInfo
        /// returns null. Nested board parts and activities are expanded recursively in list order;
        /// for example, a board part listing activity A then module M, where A lists M2, yields M2,
        /// M. The list may contain duplicates, which the callers remove.
        /// </summary>
        private List<ModuleInfo> GetDependentModuleInfoList(ModuleInfo moduleInfo, IModuleSelectionWizardPresenter presenter)
        {
            var dependentModules = new List<ModuleInfo>();
            if (moduleInfo != null)
            {
                foreach (string dependentModuleID in moduleInfo.ModuleProxy.TopLevelDependentModuleIDList)
                {
                    ModuleInfo info = presenter.GetModuleInfo(dependentModuleID);
                    if (info != null)
                    {
                        if (info.ModuleProxy.ModuleElementType == ModuleElementType.BsActivity || info.ModuleProxy.ModuleElementType == ModuleElementType.BoardPart)
                        {
                            dependentModules.AddRange(GetDependentModuleInfoList(info, presenter));
                        }
                        else
                        {
                            dependentModules.Add(info);
                        }
                    }
                }
            }

            return dependentModules;
        }
        #endregion
    }
}
