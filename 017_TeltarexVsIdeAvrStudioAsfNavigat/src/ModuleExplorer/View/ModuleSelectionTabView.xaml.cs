/*
 * Shows the module selection wizard for the project selected in the module explorer, or a "no
 * project" text when none is selected. LoadData and Refresh are meant to run in that order:
 * LoadData compares a snapshot of the selected project with the one recorded by the last UI load
 * and builds a new presenter only when they differ or a reload is forced. Refresh then calls
 * LoadUi, which reinitializes the wizard control only if the presenter changed, swaps the dock
 * panel's children and records the new snapshot. The drag popup is opened, positioned and closed
 * from events raised by the wizard control, and the remaining public methods forward to that
 * control only under integration tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Asf.Service.Interface;
using Asf.Service.Interface.Events;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;
using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View
{
    
    
    /// <summary>
    /// Handles the ModuleSelectionTabView view
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ModuleSelectionTabView : UserControl, IAsfExplorerTabViewControl
    {
        #region fields

        /// <summary>
        /// Presenter built by the most recent LoadData that saw a change; null when no project was
        /// selected at that point.
        /// </summary>
        private IModuleSelectionWizardPresenter _presenter;

        /// <summary>
        /// Presenter most recently passed to Initialize, kept so LoadUi rebuilds the wizard only
        /// when LoadData produced a different presenter object.
        /// </summary>
        private IModuleSelectionWizardPresenter _lastPresenter;

        /// <summary>
        /// Snapshot of the project shown by the last LoadUi call; LoadData compares against it to
        /// decide whether a new presenter is needed.
        /// </summary>
        private AsfProjectData _lastLoadedProjectData;

        #endregion fields

        #region ctor
        /// <summary>
        /// Constructs a new explorer tab view control
        /// </summary>
        public ModuleSelectionTabView()
        {
            InitializeComponent();
            // The wizard control is taken out of the panel at construction and only added back by
            // LoadUi once a project is selected.
            dockPanel.Children.Remove(moduleSelectionControl);
            //The event is fired when the drag has started
            moduleSelectionControl.PopupShow += moduleSelectionControl_PopupShow;
            //The event is fired when the drag has stopped.
            moduleSelectionControl.PopupClose += moduleSelectionControl_PopupClose;
            // An all-empty snapshot, so a first LoadData with no project selected matches it and
            // returns early, while one with an AVR project builds a presenter.
            _lastLoadedProjectData = new AsfProjectData(null);
        }       

        #endregion ctor
        #region methods
        /// <summary>
        /// Load a content
        /// </summary>
        /// <param name="forceLoad">Forces loading even if the content was already loaded before</param>
        public void LoadData(bool forceLoad = false)
        {
            // IsLoading is raised before the early return as well; only Refresh lowers it again.
            IsLoading = true;
            var selectedProject = HostTabViewModel.HostModuleExplorerViewModel.SelectedProject;
            var currentProjectData = new AsfProjectData(selectedProject);
            // The == operator compares snapshots by value; for example, reselecting a project with
            // the same name, device and ASF version skips the rebuild unless forceLoad is true.
            if (! forceLoad && currentProjectData == _lastLoadedProjectData)
            {
                return;
            }
            // Cleared first so that deselecting the project leaves no presenter; LoadUi then sees
            // a null SelectedProject and shows the text instead.
            _presenter = null;
            if (selectedProject != null)
            {
                _presenter = new ModuleSelectionWizardPresenter(selectedProject, null, null);
            }
        }

        /// <summary>
        /// Load the user control content
        /// </summary>
        private void LoadUi()
        {
            try
            {
                if (HostTabViewModel.HostModuleExplorerViewModel.SelectedProject != null)
                {
                    // Reference comparison: when LoadData returned early, _presenter is still the
                    // object already shown, so the wizard is not initialized a second time.
                    if (_lastPresenter != _presenter)
                    {
                        _lastPresenter = _presenter;
                        //If we get a new presenter --> instantiate the whole wizard again
                        moduleSelectionControl.Initialize(_presenter);
                    }
                    if (Application.Current.Dispatcher != null)
                    {
                        // Invoke runs the delegate synchronously on the application's UI thread;
                        // the Contains check keeps the control from being added to the panel a
                        // second time on repeated refreshes.
                        Application.Current.Dispatcher.Invoke(new System.Action(delegate
                            {
                                if( ! dockPanel.Children.Contains(moduleSelectionControl))
                                {
                                    dockPanel.Children.Add(moduleSelectionControl);
                                    dockPanel.Children.Remove(noProjectsTextBlock);
                                }
                            }));
                    }
                }
                else
                {
                    //Remove selected project ---> cleanup class variables

                    if (Application.Current.Dispatcher != null)
                    {
                        Application.Current.Dispatcher.Invoke(new System.Action(delegate
                        {
                            // The swap only happens when the text is not already shown, but the
                            // message text below is updated on every call.
                            if( ! dockPanel.Children.Contains(noProjectsTextBlock))
                            {
                                dockPanel.Children.Remove(moduleSelectionControl);
                                dockPanel.Children.Add(noProjectsTextBlock);
                            }
                            // The flag picks the message shown: one asking to select a project, or
                            // one saying no project is loaded.
                            noProjectsTextBlock.UpdateText(HostTabViewModel.HostModuleExplorerViewModel.IsUiSelectedProjectEnabled);                        
                        }));
                    }
                    else
                    {
                        // Same swap as the dispatcher branch, done directly on the calling thread
                        // when the application has no dispatcher.
                        if( ! dockPanel.Children.Contains(noProjectsTextBlock))
                        {
                            dockPanel.Children.Remove(moduleSelectionControl);
                            dockPanel.Children.Add(noProjectsTextBlock);
                        }
                            noProjectsTextBlock.UpdateText(HostTabViewModel.HostModuleExplorerViewModel.IsUiSelectedProjectEnabled);
                    }
                }
                // Recorded after the UI update; if anything above throws, the old snapshot remains
                // and the next LoadData builds a new presenter.
                _lastLoadedProjectData = new AsfProjectData(HostTabViewModel.HostModuleExplorerViewModel.SelectedProject);
            }
            catch (Exception ex)
            {
                // Failures are reported in a Windows Forms message box and not rethrown, so
                // Refresh still clears IsLoading afterwards.
                System.Windows.Forms.MessageBox.Show("Exception ocurred  - " + ex.Message);
            }
        }

        /// <summary>
        /// Method is used to update the popup message details of Module Selection while doing the drag on custom VariantTreeView
        /// </summary>
        /// <param name="eventArgs">AsfWizardPopupEventArgs values assigned to popup</param>
        private void UpdatePopupDetails(AsfWizardPopupEventArgs eventArgs)
        {
            // A null argument or a null PopupWindow leaves the popup's previous content in place.
            if (eventArgs != null)
            {
                if (eventArgs.PopupWindow != null)
                {
                    popupBorder.Child = eventArgs.PopupWindow;
                }
            }
        }

        /// <summary>
        /// The PopupShow event occurs when the user starts drag the config and opens the corresponding popup.
        /// </summary>
        /// <param name="sender">ModuleSelectionControl</param>
        /// <param name="e">AsfWizardPopupEventArgs</param>
        private void moduleSelectionControl_PopupShow(object sender, AsfWizardPopupEventArgs e)
        {
            if (e != null)
            {
                UpdatePopupDetails(e);
                // The event location is in screen coordinates; it is converted to coordinates
                // relative to this control before being used as the popup's placement.
                var Point = this.PointFromScreen(e.Location);
                if (!PopUpDragMessage.IsOpen)
                {
                    PopUpDragMessage.IsOpen = true;
                }
                // The popup is opened first and its rendered size is read afterwards; each
                // PopupShow during a drag moves the placement rectangle to the new pointer
                // location.
                Size popupSize = new Size(PopUpDragMessage.ActualWidth, PopUpDragMessage.ActualHeight);
                PopUpDragMessage.PlacementRectangle = new Rect(Point, popupSize);
            }
            else
            {
                // A PopupShow with null arguments closes the popup instead of showing it.
                if (PopUpDragMessage.IsOpen)
                {
                    PopUpDragMessage.IsOpen = false;
                }
            }
        }

        /// <summary>
         /// Method will reset the drag drop object variables after the drag complete
         /// </summary>
         /// <param name="sender">ModuleSelectionControl - not used in this method (no usage, but it must be)</param>
         /// <param name="e">AsfWizardPopupEventArgs - not used in this method</param>
         private void moduleSelectionControl_PopupClose(object sender, AsfWizardPopupEventArgs e)
         {
             if(PopUpDragMessage.IsOpen)
             {
             PopUpDragMessage.IsOpen = false;
             }
         }
        #endregion methods

        public IAsfModuleExplorerTabViewModel HostTabViewModel { get; set; }

        public bool IsLoading { get; set; }

        /// <summary>
        /// This and the following automation methods act only when running under integration tests;
        /// otherwise they do nothing or return null.
        /// </summary>
        public void AddModule(string moduleId, string contentId)
        {
            if (AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
            {
                this.moduleSelectionControl.DoAction(ModuleEventType.Add, moduleId, contentId, "");
            }
        }
        public void RemoveModule(string moduleId, string contentId)
        {
            if (AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
            {
                this.moduleSelectionControl.DoAction(ModuleEventType.Remove, moduleId, contentId, "");
            }
        }
        public void ChangeConfig(string moduleId, string contentId, string option)
        {
            if (AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
            {
                this.moduleSelectionControl.DoAction(ModuleEventType.ConfigurationChange, moduleId, contentId, option);
            }
        }
        public string[] GetModuleInfoPanelContent()
        {
            if (AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
            {
                return this.moduleSelectionControl.GetInfoPanelContent();
            }
            return null;
        }
        public void LoadInfoPanelContent(string moduleId, string contentId)
        {
            if (AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
            {
                this.moduleSelectionControl.LoadInfoPanelContent(moduleId, contentId);
            }
        }

        public int[] GetTheNumberOfModules(string contentId)
        {
            if (AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
            {
                return this.moduleSelectionControl.GetTheNumberOfModules(contentId);
            }
            return null;
        }

        /// <summary>
        /// IsLoading is cleared after LoadUi even when LoadUi caught an exception.
        /// </summary>
        public void Refresh()
        {
            LoadUi();
            IsLoading = false;
        }
    }
}
