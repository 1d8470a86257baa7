/*
 * Builds two-level trees of SummaryInfo for display: each top-level item stands for an action
 * group or a board, and its children stand for single actions. Two loaders read action groups from
 * the presenter, either for one selected module or for all pending execution. A third builds add
 * and remove entries for board example templates and does not use the presenter. Initialize must
 * be called before the presenter-based loaders, or they return empty collections. Load adds a
 * single placeholder item when no group has actions, and AddChildActions turns each kind of action
 * info into a child entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;


namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    /// <summary>
    /// Gets summary actions
    /// </summary>
    public class ModuleSelectionSummaryActionComposer
    {
        /// <summary>
        /// Null until Initialize is called; the two presenter-based loaders check it.
        /// </summary>
        private IModuleSelectionWizardPresenter _presenter;

        /// <summary>
        /// Initialize the presenter that is eventually used, to query for the 
        /// selected module and its provided action groups
        /// </summary>
        /// <param name="presenter"></param>
        public void Initialize(IModuleSelectionWizardPresenter presenter)
        {
            _presenter = presenter;
        }



        /// <summary>
        /// Returns a ObservableCollection of SummaryInfo that defines all the actions that a selected module
        /// would take to add or remove from the project
        /// </summary>
        /// <param name="moduleInfo"></param>
        /// <param name="actionType"></param>
        /// <param name="isDetailedInfo"></param>
        /// <returns></returns>
        public ObservableCollection<SummaryInfo> LoadSelectedModulesActions(ModuleInfo moduleInfo,
                                                                            ModuleSelectionActionType actionType,
                                                                            bool isDetailedInfo)
        {
            var summaryInfos = new ObservableCollection<SummaryInfo>();

            // Without a presenter the result is empty, not even the placeholder, because Load is
            // never reached.
            if (_presenter != null)
            {
                IList<ModuleSelectionActionGroupInfo> executionEntities = null;

                // Load reads Count on this list, so the presenter must return a list; an empty
                // list yields the placeholder item.
                executionEntities = _presenter.GetSelectedModuleActionGroupInfo(moduleInfo, actionType, isDetailedInfo);
                Load(executionEntities, summaryInfos);
            }

            return summaryInfos;
        }

        /// <summary>
        /// Returns a ObservableCollection of SummaryInfo that defines all the actions that the wizard would take
        /// to execute all the file/batch operations
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<SummaryInfo> LoadOperationsToExecute()
        {
            var summaryInfos = new ObservableCollection<SummaryInfo>();



            if (_presenter != null)
            {
                IList<ModuleSelectionActionGroupInfo> executionEntities = null;
                // Takes the presenter's full set of execution groups rather than the groups for
                // one module.
                executionEntities = _presenter.ExecutionGroupEntities;
                Load(executionEntities, summaryInfos);
            }

            return summaryInfos;
        }


        /// <summary>
        /// Adds action groups to Observable Collection of SummaryInfo that needs to be displayed on the UI.
        /// </summary>
        /// <param name="executionEntities"></param>
        /// <param name="summaryInfos"></param>
        private void Load(IList<ModuleSelectionActionGroupInfo> executionEntities, ObservableCollection<SummaryInfo> summaryInfos)
        {
            // An empty list and a list whose groups all have zero actions both end with exactly
            // one placeholder item. For example, groups holding 0 and 3 actions give one top-level
            // item, for the second group only.
            if (executionEntities.Count > 0)
            {
                var hasActions = false;
                foreach (var execGroup in executionEntities)
                {
                    if (execGroup.Actions.Count > 0)
                    {
                        // For example, display name "A" with module type "driver" gives "A
                        // (driver)"; a null module type gives "A ()".
                        var actionTitle = string.Format("{0} ({1})", execGroup.DisplayName,
                                                        execGroup.Module.ModuleType ?? string.Empty);

                        // Only group items carry a help link. The link is marked visible even when
                        // HelpUrl is null.
                        var moduleItem = new SummaryInfo
                        {
                            ActionDescription = actionTitle,
                            HelpUrl = execGroup.Module.HelpUrl,
                            IsHelpUrlVisible = true,
                        };
                        summaryInfos.Add(moduleItem);

                        // Children go into the parent's own SummaryInfos collection, not into the
                        // top-level list, which makes the tree two levels deep.
                        AddChildActions(moduleItem, execGroup.Actions);

                        hasActions = true;
                    }
                }

                if (!hasActions)
                {
                    AddNoActionsTreeViewItem(summaryInfos);
                }
            }
            else
            {
                AddNoActionsTreeViewItem(summaryInfos);
            }
        }



        /// <summary>
        /// The placeholder has only a description, with no help link or paths.
        /// </summary>
        private void AddNoActionsTreeViewItem(ObservableCollection<SummaryInfo> summaryInfos)
        {
            var moduleItem = new SummaryInfo { ActionDescription = "Selected module doesn't have any actions to apply." };
            summaryInfos.Add(moduleItem);
        }

        /// <summary>
        /// Returns a ObservableCollection of SummaryInfo with added/removed example templates
        /// </summary>
        /// <param name="exampleProjectTemplateCreator"></param>
        /// <param name="boardDatas"></param>
        /// <returns></returns>
        public ObservableCollection<SummaryInfo> LoadBoardModules(ExampleProjectTemplateCreator exampleProjectTemplateCreator, IDictionary<BoardDataItem, bool> boardDatas)
        {
            var summaryInfos = new ObservableCollection<SummaryInfo>();
            // Gives one top-level item per entry, where true means add and false means remove;
            // true with caption "X" gives "Add - X". An empty dictionary returns an empty
            // collection with no placeholder.
            foreach (var board in boardDatas)
            {
                var actionDescription = string.Format("{0} - {1}", (board.Value ? "Add" : "Remove"), board.Key.BoardTemplate.Caption);
                var summaryInfo = new SummaryInfo
                {
                    ActionDescription = actionDescription
                };
                summaryInfos.Add(summaryInfo);
                // The template actions are fetched with the same add or remove flag that labels
                // the parent.
                AddChildActions(summaryInfo,
                                exampleProjectTemplateCreator.GetExampleProjectTemplateActions(
                                    board.Key.BoardTemplate.Id, board.Value));
            }
            return summaryInfos;
        }

        /// <summary>
        /// Add action info to SummaryInfo
        /// </summary>
        /// <param name="summaryInfos"></param>
        /// <param name="moduleActionInfo"></param>
        private void AddChildActions(SummaryInfo summaryInfos, IEnumerable<IModuleActionInfo> moduleActionInfo)
        {
            // The type checks run in order, so an action that matches an earlier type is shown
            // only by that branch.
            foreach (var module in moduleActionInfo)
            {
                if (module is ImportActionInfo)
                {
                    var childActionInfo = module as ImportActionInfo;

                    // Import actions show both their source and destination paths.
                    summaryInfos.SummaryInfos.Add(new SummaryInfo
                    {
                        ActionDescription = module.ActionDescription,
                        SourcePath = childActionInfo.SourcePath,
                        DestinationPath = childActionInfo.DestinationPath,
                    });
                }
                else if (module is DeleteActionInfo)
                {
                    var childActionInfo = module as DeleteActionInfo;
                    // A delete action's single path is shown in the DestinationPath field.
                    summaryInfos.SummaryInfos.Add(new SummaryInfo
                    {
                        ActionDescription = module.ActionDescription,
                        DestinationPath = childActionInfo.Path,
                    });
                }
                else if (module is DeviceSeriesActionInfo)
                {
                    var childActionInfo = module as DeviceSeriesActionInfo;
                    // For example, description "Set device" with series "S" gives "Set device as
                    // S".
                    summaryInfos.SummaryInfos.Add(new SummaryInfo
                    {
                        ActionDescription = string.Format(module.ActionDescription + " as {0}", childActionInfo.DeviceSeries)
                    });
                }
                else if (module is PropertySetterActionInfo)
                {
                    var childActionInfo = module as PropertySetterActionInfo;
                    // Adds one child per settable property, so an action with no properties adds
                    // no child. Config "Debug", key "K" and value "V" give "Set Debug config
                    // property 'K' as  ' V '".
                    foreach (var kvp in childActionInfo.SettableProperties)
                    {
                        summaryInfos.SummaryInfos.Add(new SummaryInfo
                        {
                            ActionDescription =
                                string.Format("Set {0} config property '{1}' as  ' {2} '", childActionInfo.ProjectConfiguration, kvp.Key, kvp.Value)
                        });
                    }
                }
                else
                {
                    // Any other kind of action shows only its description.
                    summaryInfos.SummaryInfos.Add(new SummaryInfo
                    {
                        ActionDescription = module.ActionDescription
                    });
                }
            }
        }
    }
}
