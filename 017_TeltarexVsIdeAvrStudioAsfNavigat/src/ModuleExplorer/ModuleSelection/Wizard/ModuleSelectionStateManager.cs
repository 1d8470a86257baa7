using System;
using System.Collections.Generic;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard
{
    /// <summary>
    /// Tracks a pending add or remove action and a config value for each module. It applies a
    /// top-level choice to every module that choice depends on, recursively.
    /// </summary>
    public class ModuleSelectionStateManager
    {
        /// <summary>
        /// Gets <see cref="McuModuleStore" /> based on given <c>contentId</c>.
        /// </summary>
        /// <param name="contentId">The content identifier string.</param>
        /// <returns><see cref="McuModuleStore" /></returns>
        private McuModuleStore GetMcuModuleStore(string contentId)
        {
            // Content ids are compared ignoring case, and the first matching store wins.
            return _listMcuModulesStores.FirstOrDefault(mcuModuleStore => string.Compare(mcuModuleStore.McuStore.AsfDistribution.ContentId, contentId, true) == 0);
        }

        #region ModuleInfoManager Fields

        /// <summary>
        /// Maps module identifiers to their action items.
        /// </summary>
        private readonly Dictionary<ModuleIdentifier, ModuleActionItem> _moduleIdToModuleActionItemMap = new Dictionary<ModuleIdentifier, ModuleActionItem>();
        private readonly HashSet<ModuleIdentifier> _visitedModules = new HashSet<ModuleIdentifier>();
        private readonly List<McuModuleStore> _listMcuModulesStores;
        private IModuleSelectionWizardPresenter _presenter;
        #endregion
        public ModuleSelectionStateManager(IModuleSelectionWizardPresenter presenter, List<McuModuleStore> mcuModuleStore)
        {
            _presenter = presenter;
            _listMcuModulesStores = mcuModuleStore;
        }

        /// <summary>
        /// Selects the top level module and its dependencies.
        /// </summary>
        /// <param name="contentId">The content identifier string.</param>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="actionType">The selection type.</param>
        /// <param name="configValue">The configuration value.</param>
        public void AddToTopLevelSelection(string contentId, string moduleId, ModuleSelectionActionType actionType, string configValue)
        {
            SetTopLevelModuleDependencies(contentId, moduleId, actionType, configValue);
        }

        /// <summary>
        /// Every module in every store is set back to Add. Entries are replaced, so calling this
        /// again makes no duplicates. Until it runs the map is empty, and setting a selection does
        /// nothing.
        /// </summary>
        internal void ResetAllSelections()
        {
            foreach (var mcuModuleStore in _listMcuModulesStores)
            {
                var contentCode = mcuModuleStore.McuStore.AsfDistribution.ContentId;
                foreach (string moduleUri in mcuModuleStore.AllModules.Keys)
                {
                    // The key is built from the module URI and content id, which is the same form
                    // GetModuleActionItem looks up.
                    _moduleIdToModuleActionItemMap[ModuleIdentifier.Get(moduleUri, contentCode)] = new ModuleActionItem(moduleUri, mcuModuleStore.McuStore.AsfDistribution.ContentId, ModuleSelectionActionType.Add);
                }
            }
        }

        /// <summary>
        /// Gets the module action item.
        /// </summary>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="contentId">The content identifier.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">moduleId or contentId is null</exception>
        public ModuleActionItem GetModuleActionItem(string moduleId, string contentId)
        {
            if (moduleId == null)
            {
                throw new ArgumentNullException("moduleId");
            }

            if (contentId == null)
            {
                throw new ArgumentNullException("contentId");
            }

            AssertModuleIdExists(moduleId, contentId);

            return _moduleIdToModuleActionItemMap[ModuleIdentifier.Get(moduleId, contentId)];
        }

        /// <summary>
        /// Never throws for a missing entry: it returns false and sets value to null.
        /// </summary>
        public bool TryGetModuleActionItem(ModuleIdentifier mid, out ModuleActionItem value)
        {
            if (mid == null)
            {
                throw new ArgumentNullException("ModuleIdentifier");
            }

            value = null;
            bool found = false;
            ModuleActionItem item;
            if (_moduleIdToModuleActionItemMap.TryGetValue(mid, out item))
            {
                value = item;
                found = true;
            }
            return found;
        }
        /// <summary>
        /// Asserts module id exists.
        /// </summary>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="contentId">The content identifier.</param>
        /// <exception cref="System.Exception"></exception>
        private void AssertModuleIdExists(string moduleId, string contentId)
        {
            // Lookup throws a plain Exception, not KeyNotFoundException, naming the missing
            // module.
            if (!_moduleIdToModuleActionItemMap.ContainsKey((ModuleIdentifier.Get(moduleId, contentId))))
            {
                throw new Exception(string.Format(Resources.OptionIdCannotBeFoundByFrameworkOptionSelector, moduleId));
            }
        }

        #region "Search dependency and set action and config value"

        /// <summary>
        /// Add to selection top level module dependency list for the given module to moduleMountPoint to installation path map
        /// </summary>
        /// <param name="contentId"></param>
        /// <param name="topLevelModuleId"></param>
        /// <param name="actionType"></param>
        /// <param name="configValue"></param>
        private void SetTopLevelModuleDependencies(string contentId, string topLevelModuleId, ModuleSelectionActionType actionType, string configValue)
        {
            McuModuleStore mcuModuleStore = GetMcuModuleStore(contentId);
            if (mcuModuleStore == null)
            {
                return;
            }

            var moduleKey = ModuleIdentifier.Get(topLevelModuleId, contentId);
            // Only a module that is top-level in its store and already in the map gets updated;
            // anything else is silently ignored.
            if (mcuModuleStore.TopLevelModules.ContainsKey(topLevelModuleId) &&
                _moduleIdToModuleActionItemMap.ContainsKey(moduleKey))
            {
                _moduleIdToModuleActionItemMap[moduleKey].ActionType = actionType;
                _moduleIdToModuleActionItemMap[moduleKey].ConfigValue = configValue;
                // look for all the modules it depends on and add them to the selection list
                _visitedModules.Clear();
                _visitedModules.Add(moduleKey);
                foreach (string dependentModuleId in mcuModuleStore.TopLevelModules[topLevelModuleId].TopLevelDependentModuleIDList)
                {
                    // A dependency may live in another store, so its content id comes from the
                    // module proxy and not from the caller's.
                    var modInfo = _presenter.GetModuleInfoFromModuleId(dependentModuleId);
                    if (modInfo != null)
                    {
                        var dependentModule = modInfo.ModuleProxy;
                        if (dependentModule != null)
                        {
                            // Dependencies get the caller's action, but their own current
                            // configuration, not the top-level config value.
                            SetChildLevelModuleDependencies(dependentModule.AsfDistribution.ContentId, dependentModule.Id, actionType, dependentModule.CurrentConfiguration);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add to selection child level module dependency list for the given module to moduleMountPoint to installation path map
        /// </summary>
        /// <param name="contentId">The content identifier.</param>
        /// <param name="childLevelModuleId">The child level module id.</param>
        /// <param name="actionType">Type of the action.</param>
        /// <param name="configValue">The configuration value.</param>
        private void SetChildLevelModuleDependencies(string contentId, string childLevelModuleId, ModuleSelectionActionType actionType, string configValue)
        {
            McuModuleStore mcuModuleStore = GetMcuModuleStore(contentId);
            if (mcuModuleStore == null)
            {
                return;
            }

            var moduleKey = ModuleIdentifier.Get(childLevelModuleId, contentId);
            // Child modules are looked up in AllModules. Each module is visited once per top-level
            // selection, so dependency cycles and shared dependencies are walked only once.
            if (mcuModuleStore.AllModules.ContainsKey(childLevelModuleId) &&
                _moduleIdToModuleActionItemMap.ContainsKey(moduleKey) &&
                _visitedModules.Add(moduleKey))
            {
                _moduleIdToModuleActionItemMap[moduleKey].ActionType = actionType;
                _moduleIdToModuleActionItemMap[moduleKey].ConfigValue = configValue;
                // look for all the modules it depends on and add them to the selection list
                foreach (string dependentModuleId in mcuModuleStore.AllModules[childLevelModuleId].TopLevelDependentModuleIDList)
                {
                    var modInfo = _presenter.GetModuleInfoFromModuleId(dependentModuleId);
                    if (modInfo != null)
                    {
                        var dependentModule = modInfo.ModuleProxy;
                        if (dependentModule != null)
                        {
                            SetChildLevelModuleDependencies(dependentModule.AsfDistribution.ContentId, dependentModule.Id, actionType, dependentModule.CurrentConfiguration);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
