using System;
using System.Collections.Generic;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Microsoft.VisualStudio.Shell;
using Module = Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule.Module;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    /// <summary>
    /// Class  to hold Module information for a given MCU and toolchains 
    /// </summary>
    public class McuModuleStore
    {        
        # region Class Variables

        /// <summary>
        /// Gets or sets the parent
        /// </summary>
        public McuStore McuStore { get; private set; }

        /// <summary>
        /// Gets or sets the MCU name
        /// </summary>
        public string McuName { get; private set; }

        /// <summary>
        /// Gets or sets the toolchain name
        /// </summary>
        public string ToolChain { get; private set; }
        /// <summary>
        /// Passed to the extension to choose the module set, and set once at construction.
        /// </summary>
        public bool IsFdkProject { get; private set; }

        #endregion
        #region Class Methods

        /// <summary>
        /// Determines whether the specified id has module data.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>
        ///   <c>true</c> if the specified id has module data; otherwise, <c>false</c>.
        /// </returns>
        public bool HasModuleData(string id)
        {
            return this._mapIdToModuleTopLevel.ContainsKey(id);
        }

        /// <summary>
        /// Adds the module.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="module">The module.</param>
        public void AddModule(string id, Module module)
        {
            // The first module added for an id is kept, and later adds for that id are ignored.
            if (this.HasModuleData(id))
            {
                return;
            }

            this._mapIdToModuleTopLevel.Add(id, module);
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance and loads the modules for the given MCU and toolchain
        /// </summary>
        ///
        /// <param name="mcuName"></param>
        /// <param name="toolchain"></param>
        /// <param name="parent"></param>
        /// <param name="isFdkProject"></param>
        internal McuModuleStore(string mcuName, string toolchain, McuStore parent, bool isFdkProject)
        {
            // Names are lower-cased here, so the extension always receives lower-case MCU and
            // toolchain names, whatever case the caller used.
            this.McuName = mcuName.ToLower();
            this.ToolChain = toolchain.ToLower();
            this.McuStore = parent;
            this.IsFdkProject = isFdkProject;
            // A failure anywhere in loading is reported and not rethrown, so the store can end up
            // holding only the modules loaded before the failure, or none.
            try
            {
                LoadModules();
            }
            catch (Exception ex)
            {
                string msg = "Exception occured while loading modules for " + McuName + Environment.NewLine;
                msg += ex.Message;
                IStatusReportService statusService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                // With no status service registered, the failure is dropped and nothing is
                // reported.
                if (statusService != null)
                    statusService.ReportStatus(new Status(14000, StatusSeverity.Failure, msg));
            }
        }

        /// <summary>
        /// Loads top-level modules first, then all other modules, then fills empty descriptions
        /// from each module's single dependent.
        /// </summary>
        private void LoadModules()
        {
            IList<object> topLevelModules = this.McuStore.AsfDistribution.ExtensionWrapper.LoadTopLevelModulesForMcu(McuName, ToolChain, IsFdkProject);

            foreach (dynamic module in topLevelModules)
            {
                // The check is on the id reported by the extension, but the store uses the Id of
                // the built Module, so a module is fetched again whenever the two differ.
                if (!this._mapIdToModuleTopLevel.ContainsKey(module.id))
                {
                    Module moduleNew = null;
                    try
                    {
                        moduleNew = this.McuStore.AsfDistribution.ExtensionWrapper.GetModule(module, McuName, ToolChain);
                    }
                    catch (Exception ex)
                    {
                        string msg = "Exception occured while trying to fetch module information " + Environment.NewLine;
                        msg += ex.Message + Environment.NewLine;
                        IStatusReportService statusService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                        if (statusService != null)
                            statusService.ReportStatus(new Status(14000, StatusSeverity.Failure, msg));
                    }
                    // A null module, whether from a caught exception or an empty result, is left
                    // out of both maps, and loading goes on with the next one.
                    if (moduleNew != null)     //To skip Exception and empty module information
                    {
                        // A top-level module is stored in both maps, so the all-modules pass below
                        // skips it and GetModule finds it in either map.
                        this._mapIdToModuleTopLevel[moduleNew.Id] = moduleNew;
                        this._mapIdToModulesAll[moduleNew.Id] = moduleNew;
                    }
                }
            }

            // This pass runs after the top-level pass, so modules already loaded there are not
            // fetched a second time.
            IList<object> allModules = this.McuStore.AsfDistribution.ExtensionWrapper.LoadAllModulesForMcu(McuName, ToolChain, IsFdkProject);

            foreach (dynamic module in allModules)
            {
                if (!this._mapIdToModulesAll.ContainsKey(module.id))
                {
                    Module moduleNew = null;
                    try
                    {
                        moduleNew = this.McuStore.AsfDistribution.ExtensionWrapper.GetModule(module, McuName, ToolChain);
                    }
                    catch (Exception ex)
                    {
                        string msg = "Exception occured while trying to fetch module information " + Environment.NewLine;
                        msg += ex.Message + Environment.NewLine;
                        IStatusReportService statusService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                        if (statusService != null)
                            statusService.ReportStatus(new Status(14000, StatusSeverity.Failure, msg));
                    }
                    if (moduleNew != null)     //To skip Exception and empty module information
                    {
                        this._mapIdToModulesAll[moduleNew.Id] = moduleNew;
                    }
                }
            }

            // Copy the description from the single dependent module for top level modules that have none
            foreach (KeyValuePair<string, Module> kvp in this._mapIdToModuleTopLevel)
            {
                if (String.IsNullOrEmpty(kvp.Value.Description) &&
                    kvp.Value.ModuleElementType == ModuleElementType.SelectByDevice &&
                    kvp.Value.TopLevelDependentModuleIDList.Count == 1)
                {
                    // Only one dependent is allowed, since with several there is no single
                    // description to copy. A dependent that was never loaded gives null and the
                    // description stays empty.
                    Module dependantModule = this.GetModule(kvp.Value.TopLevelDependentModuleIDList[0]);
                    if (dependantModule != null)
                    {
                        //Copy module description alone
                        kvp.Value.Description = dependantModule.Description;
                    }
                }
            }
        }

        #endregion
        #region Module List
        /// <summary>
        /// Gets the TopLevelModules to module map
        /// </summary>
        public Dictionary<string, Module> TopLevelModules
        {
            get { return this._mapIdToModuleTopLevel; }
        }

        /// <summary>
        /// Gets the all modules to module map
        /// </summary>
        public Dictionary<string, Module> AllModules
        {
            get { return this._mapIdToModulesAll; }
        }
        #endregion
        #region private member

        /// <summary>
        /// The map of id to module of Top Level modules for the given MCU
        /// </summary>
        private readonly Dictionary<string, Module> _mapIdToModuleTopLevel = new Dictionary<string, Module>();

        /// <summary>
        /// The map of id to module for all module
        /// </summary>
        private readonly Dictionary<string, Module> _mapIdToModulesAll = new Dictionary<string, Module>();

        /// <summary>
        /// The map of id to build specific module
        /// </summary>
        /// <remarks> all module with module type "build-specific" are put here</remarks>
        private Dictionary<string, Module> _mapIdToBuildSpecificModules = new Dictionary<string, Module>();

        /// <summary>
        /// Build-specific modules together with their complete dependency lists, keyed by module
        /// id.
        /// </summary>
        public Dictionary<string, Module> BuildSpecificModules
        {
            get
            {
                // The build-specific map is filled lazily on first read. If no module is
                // build-specific it stays empty, and the scan runs again on every read.
                if (this._mapIdToBuildSpecificModules.Count == 0)
                {
                    foreach (KeyValuePair<string, Module> kvp in this._mapIdToModulesAll)
                    {
                        if (kvp.Value.ModuleType == "build-specific")
                        {
                            this._mapIdToBuildSpecificModules[kvp.Key] = kvp.Value;
                            Module kvpModule = kvp.Value;
                            if (kvpModule != null)
                            {
                                this._mapIdToBuildSpecificModules[kvpModule.Id] = kvpModule;
                                // Each dependency is added as well, so the map holds
                                // build-specific modules along with everything they need. A
                                // dependency that fails to load is skipped without a report.
                                foreach (String dependentModule in kvpModule.CompleteDependentList)
                                {
                                    var dependentModuleObject = this.McuStore.AsfDistribution.ExtensionWrapper.ExtensionObject.get_database().lookup_by_id(dependentModule);
                                    try
                                    {
                                        Module depModule = this.McuStore.AsfDistribution.ExtensionWrapper.GetModule(dependentModuleObject, McuName, ToolChain);

                                        if (depModule != null)
                                        {
                                            this._mapIdToBuildSpecificModules[depModule.Id] = depModule;
                                        }
                                    }
                                    catch
                                    {
                                        //do nothing
                                    }
                                }
                            }
                        }
                    }
                }
                return this._mapIdToBuildSpecificModules;
            }
        }

        #endregion
        /// <summary>
        /// Gets the module
        /// </summary>
        /// <param name="id"> The module ID</param>
        /// <returns></returns>
        public Module GetModule(string id)
        {
            // Top-level modules come first. Both maps hold the same object for a top-level id, so
            // which map answers makes no difference.
            if (this._mapIdToModuleTopLevel.ContainsKey(id))
            {
                return this._mapIdToModuleTopLevel[id];
            }

            if (this._mapIdToModulesAll.ContainsKey(id))
            {
                return this._mapIdToModulesAll[id];
            }

            return null;
        }

        /// <summary>
        /// Gets the modules depended by a given module
        /// </summary>
        /// <param name="moduleId">The given module ID</param>
        /// <returns></returns>
        public List<Module> GetModulesDependedBy(string moduleId)
        {
            List<Module> dependentList = new List<Module>();
            // Only top-level modules are searched, so modules that appear only in the all-modules
            // map are never returned. A module is listed at most once.
            foreach (KeyValuePair<string, Module> kvp in this._mapIdToModuleTopLevel)
            {
                if (kvp.Value.TopLevelDependentModuleIDList.Contains(moduleId) &&
                    !dependentList.Contains(kvp.Value))
                {
                    dependentList.Add(kvp.Value);
                }
            }

            return dependentList;
        }
    }
}
