using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media.Imaging;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DataModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.WizardSupport;
using Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DragAndDrop;
using Asf.Service.Interface;
using Asf.Service.Interface.Events;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.ViewModel;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
	[ExcludeFromCoverage]
    public partial class ModuleSelectionControl : UserControl, IModuleSelectionControl
	{
        #region Constructor 
        
        public ModuleSelectionControl()
        {
            InitializeComponent();
            LoadUi();
            InitailzeDragAndDrop();
        }

        private void LoadUi()
        {
            ModuleDragAdded += SelectedModulesControl_ModuleModified;
            ModuleDragRemoved += SelectedModulesControl_ModuleModified;

            //handling module selection changed event
            AvailableModulesControl.SelectedModuleChanged += onAvailableModuleSelectionChanged;
            //handling addmodulecontrol events
            addRemoveModuleControl.ModuleAdded += SelectedModulesControl_ModuleModified;
            addRemoveModuleControl.ApplyModuleChanges += addRemoveModuleControl_ApplyModuleChanges;
            addRemoveModuleControl.CancelModuleChanges += addRemoveModuleControl_CancelModuleChanges;
            addRemoveModuleControl.ShowSummary += addRemoveModuleControl_ShowSummary;

            AvailableModulesControl.CanAddButtonEnable += AvailableModulesControlCanAddButtonEnable;

            SelectedModulesControl.SelectedModuleChanged += OnSelectedModuleSelectionChanged;
            addRemoveModuleControl.ModuleRemoved += SelectedModulesControl_ModuleModified;
            SelectedModulesControl.ModuleConfigurationChanged += SelectedModulesControl_ModuleModified;
          
            SelectedModulesControl.CanRemoveButtonEnable += SelectedModulesControlCanRemoveButtonEnable;          
        }

        void addRemoveModuleControl_ShowSummary(object sender, ModuleSelectionEventArgs e)
        {
            ConfirmDialogWindow confirmWindow = new ConfirmDialogWindow(Presenter);
            confirmWindow.CreateConfirmWindow("Teltarex Software Framework", "Summary of operations for Selected options", true);
        }

        void addRemoveModuleControl_CancelModuleChanges(object sender, ModuleSelectionEventArgs e)
        {
            Presenter.Reset();
        }

        void addRemoveModuleControl_ApplyModuleChanges(object sender, ModuleSelectionEventArgs e)
        {
            ApplyModuleExplorerChanges();
        }

        #endregion
        
        #region Members

        private ExecutionProgressWindow _windowExecutionProgress;
        
        #endregion

        #region IModuleSelectionControl Members

        public IModuleSelectionWizardPresenter Presenter { get; private set; }
        private StackPanel innerStackPanel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(4, 3, 8, 3) };
        private Image addorRemoveImg = new Image { Width = 16.0, Height = 16.0, Margin = new Thickness(0, 0, 0, 0) };
        private TextBlock txtAddOrRemoveModules = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 0) };
        private ListBox moduleItems = new ListBox { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(4, 3, 8, 3) };
        private StackPanel outerStackPanel = new StackPanel { Orientation = Orientation.Vertical, Margin = new Thickness(4, 3, 8, 3) };

        public event EventHandler<ModuleSelectionEventArgs> ModuleDragRemoved;
        public event EventHandler<ModuleSelectionEventArgs> ModuleDragAdded;

        public void Initialize(IModuleSelectionWizardPresenter presenter)
        {
            Presenter = presenter;
            Presenter.ModuleSelectionControl = this;

            Presenter.Initialize();

            AvailableModulesControl.Initialize(Presenter);
            SelectedModulesControl.Initialize(Presenter);
            InfoAndSummaryTab.Initialize(Presenter);
        }

        public void DoAction(ModuleEventType eventType, string moduleId, string ContentId, string option= "")
        {
            if (!AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
                return;

            //Necessary to change the number of moduleItem
            IDictionary<ModuleIdentifier, ModuleInfo> modulesMereged = new Dictionary<ModuleIdentifier, ModuleInfo>();

            if (eventType == ModuleEventType.Add)
            {

                modulesMereged = Presenter.GetAvailableModules(ContentId);
               
            }
            else if (eventType == ModuleEventType.Remove || eventType== ModuleEventType.ConfigurationChange)
            {
                modulesMereged = Presenter.GetSelectedModules(string.Empty);
            }

            //If module exist
            if (modulesMereged.Any(moduleInfo => moduleInfo.Key.ContentId.Equals(ContentId) &&
                                                            moduleInfo.Key.ModuleId.Equals(moduleId)))
            {
                ModuleInfo moduleInfo = null;
                moduleInfo = Presenter.GetModuleInfo(moduleId);
                //Change option value
                if (!string.IsNullOrEmpty(option))
                {
                    moduleInfo.ModuleProxy.CurrentConfiguration = option;
                }


                SelectedModulesControl_ModuleModified(this, new ModuleSelectionEventArgs(moduleInfo, eventType));
                ApplyModuleExplorerChanges();
            }
          
        }

        private void ApplyModuleExplorerChanges()
        {
            bool apply = false;
            //When run as part of integration test
            if (AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
                apply = true;
            else
            {
                ConfirmDialogWindow confirmWindow = new ConfirmDialogWindow(Presenter);
                apply = !confirmWindow.IsConfirmWindowShowToolOption ||
                        confirmWindow.CreateConfirmWindow("Teltarex Software Framework", "Summary of operations for Selected options", false);
            }

            if (apply)
            {
                ApplyActions();
                Presenter.Reset();              
                addRemoveModuleControl.EnableApplyRevertAndSummaryButtons(false);
            }
        }

        public int[] GetTheNumberOfModules(string contentId)
        {
            if (!AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
                return null;
            int[] moduleItemsCount = new int[] {
                Presenter.GetAvailableModules(contentId).Count,
                Presenter.GetSelectedModules(string.Empty).Count
            };
            return moduleItemsCount;
        }

        public string[] GetInfoPanelContent()
        {
            if (!AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
                return null;
            return InfoAndSummaryTab.GetModuleInfoContent();
        }

        public void LoadInfoPanelContent(string moduleId, string contentId)
        {
            if (!AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
                return;
            ModuleInfo moduleInfo = Presenter.GetModuleInfo(moduleId);
           IDictionary<ModuleIdentifier, ModuleInfo> selectedModules= Presenter.GetSelectedModules(moduleInfo.ModuleProxy.AsfDistribution.ContentId);
            IDictionary<ModuleIdentifier, ModuleInfo> availableModules = Presenter.GetAvailableModules(moduleInfo.ModuleProxy.AsfDistribution.ContentId);
            ModuleIdentifier key = new ModuleIdentifier(moduleId, contentId);
            if (selectedModules.ContainsKey(key))
            {
                InfoAndSummaryTab.SelectedModuleChanged(moduleInfo, ModuleSelectionActionType.Remove);
            }
            else if(availableModules.ContainsKey(key))
            {
                InfoAndSummaryTab.SelectedModuleChanged(moduleInfo, ModuleSelectionActionType.Add);
            }
        }

        
        private void SelectedModulesControl_ModuleModified(object sender, ModuleSelectionEventArgs e)
        {
            switch (e.Action)
            {
                case ModuleEventType.Add:
                    ModulesMover.MoveAvailableModulesToSelectedModules(e.ModuleInfo.ModuleId,
                                                                        e.ModuleInfo.ModuleProxy.AsfDistribution.ContentId,
                                                                        Presenter);
                    break;
                case ModuleEventType.Remove:
                    bool deleteSuccessful = ModulesMover.MoveSelectedModulesToAvailableModules(Presenter, e.ModuleInfo);                
                    if (!deleteSuccessful)
                        return;
                    break;
            }

            Extension selectedAsfModule = e.ModuleInfo.ModuleProxy.Extension;
            AsfDistribution asfDistribution = AsfDistributionManager.Instance.GetDistribution(selectedAsfModule.Uuid, selectedAsfModule.Version);
            if (asfDistribution == null)
                return;
            Presenter.SetOptionValuesForSelectedModules(asfDistribution.ContentId);
           
            EnableApplyRevertAndSummaryButtons();
        }

        private void EnableApplyRevertAndSummaryButtons()
        {
            try
            {
                HashSet<string> distributionList = new HashSet<string>();
                foreach (KeyValuePair<ModuleIdentifier, ModuleInfo> selectedModuleInfoEntry in Presenter.GetSelectedModules(String.Empty))
                {
                    if (selectedModuleInfoEntry.Value.ChangesApplied)
                    {
                        addRemoveModuleControl.EnableApplyRevertAndSummaryButtons(true);
                        return;
                    }
                    distributionList.Add(selectedModuleInfoEntry.Value.ModuleProxy.AsfDistribution.ContentId);
                }

                foreach (KeyValuePair<ModuleIdentifier, ModuleInfo> availableModuleInfoEntry in Presenter.GetAvailableModules(String.Empty))
                {
                    if (availableModuleInfoEntry.Value.ChangesApplied)
                    {
                        addRemoveModuleControl.EnableApplyRevertAndSummaryButtons(true);
                        return;
                    }
                }

                foreach (var distribution in distributionList)
                {
                    foreach (var module in Presenter.GetAllModulesInDistribution(distribution))
                    {
                        if (module.Value.ModuleInfo.ChangesApplied)
                        {
                            addRemoveModuleControl.EnableApplyRevertAndSummaryButtons(true);
                            return;
                        }
                    }
                }

                addRemoveModuleControl.EnableApplyRevertAndSummaryButtons(false);
            }
            catch (Exception)
            {

                addRemoveModuleControl.EnableApplyRevertAndSummaryButtons(true);
            }
        }

        private void ApplyActions()
        {
            //when run as part of integration test
            if (AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext
                || HasAcceptedLicenseAgreement())
            {
                PerformOperationExecution();
            }
        }

        private bool HasAcceptedLicenseAgreement()
        {
            bool hasAccepted = false;

            //When run as part of integration test
            if (AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
                return true;

            try
            {
                hasAccepted = Presenter.HasAcceptedLicenseAgreement();
                if (!hasAccepted)
                {
                
                    MessageBox.Show(Navigator.Resources.OneOrMoreLicenseAgreementsNotAccepted, Navigator.Resources.LicenseAgreementFailed, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
               
                MessageBox.Show(ex.Message, Navigator.Resources.LicenseAgreementFailed, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return hasAccepted;
        }

        internal void PerformOperationExecution()
        {
            Presenter.ExecuteOperations(OnExecutionStatusChanged);
        }

        public void DisplayExecutionProgressDialog()
        {
            _windowExecutionProgress = new ExecutionProgressWindow(Presenter.ProjectFileName)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            _windowExecutionProgress.ShowModal();
        }
        
        public void FinishWizard()
        {
            var ex = Presenter.ExecutionError;
        }
        
        public void ExecutionCompleted()
        {
            _windowExecutionProgress.Dispatcher.Invoke((Action)(() =>
            {
                CloseExecutionProgressWindow();
                if (Presenter.ExecutionError != null)
                    HandleErrorWhenExecutingActions(Presenter.ExecutionError);
            }));
        }

        public IHostForm HostForm
        {
            get
            {
                return null;
            }
        }

        private static void HandleErrorWhenExecutingActions(Exception ex)
        {
            if (ex != null)
                MessageBox.Show(ex.Message, Navigator.Resources.ApplicationBuilderErrorTitle, MessageBoxButton.OK,
                                             MessageBoxImage.Error);
        }

        private void CloseExecutionProgressWindow()
        {
            if (_windowExecutionProgress != null)
            {
                _windowExecutionProgress.OperationComplete = true;
                _windowExecutionProgress.Close();
                _windowExecutionProgress = null;
            }
        }

        private void OnExecutionStatusChanged(object sender, FrameworkWizardOperationExecutionStatusEventArgs eventArgs)
        {
            if (_windowExecutionProgress != null)
                _windowExecutionProgress.SetProgress(eventArgs.PercentCompleted, eventArgs.StatusText ?? string.Empty);
        }

        #endregion

        #region Drag and drop

        /// <summary>
        /// Available modules are dragged into the selected tree to add them and selected ones back
        /// to remove them; each tree first refuses its own items, then takes the other tree's.
        /// </summary>
        private void InitailzeDragAndDrop()
        {
            string[] dataFormats = { typeof(ModuleSelectionControl).FullName };

            var additionProvider = new TreeViewDataProviderAddition<TreeView, TreeViewItem>(dataFormats[0]);
            additionProvider.ShowDragStatus += AvailableModules_PopUpShow;
            additionProvider.CloseDragStatus += PopUpClose;
            AvailableModulesControl.InitializeDragManager(typeof(TreeView), additionProvider);

            var removalProvider = new TreeViewDataProviderRemoval<TreeView, TreeViewItem>(dataFormats[0]);
            removalProvider.ShowDragStatus += SelectedModules_PopUpShow;
            removalProvider.CloseDragStatus += PopUpClose;
            SelectedModulesControl.InitializeDragManager(typeof(TreeView), removalProvider);

            AvailableModulesControl.InitializeDropManager(typeof(TreeView), new TreeViewDataConsumerAddition<TreeView, TreeViewItem>(dataFormats));
            var toAvailable = new TreeViewToTreeView<TreeView, TreeViewItem>(dataFormats);
            toAvailable.DropEventHandler += AvailableModules_DropEventHandler;
            AvailableModulesControl.InitializeDropManager(typeof(TreeView), toAvailable);

            SelectedModulesControl.InitializeDropManager(typeof(TreeView), new TreeViewDataConsumerRemoval<TreeView, TreeViewItem>(dataFormats));
            var toSelected = new TreeViewToTreeView<TreeView, TreeViewItem>(dataFormats);
            toSelected.DropEventHandler += SelectedModules_DropEventHandler;
            SelectedModulesControl.InitializeDropManager(typeof(TreeView), toSelected);
        }

        public event EventHandler<AsfWizardPopupEventArgs> PopupShow;
        public event EventHandler<AsfWizardPopupEventArgs> PopupClose;

        private void SelectedModules_PopUpShow(object sender, EventArgs e)
        {
            if (PopupShow != null)
            {
                var args = GetPopupEventArgs(sender, AvrDragType.RemoveModule);
                if (args != null)
                {
                    PopupShow.Invoke(sender, args);
                }
            }
        }

        private void AvailableModules_PopUpShow(object sender, EventArgs e)
        {
            if (PopupShow != null)
            {
                var args = GetPopupEventArgs(sender, AvrDragType.AddModule);
                if (args != null)
                {
                    PopupShow.Invoke(sender, args);
                }
            }
        }

        private AsfWizardPopupEventArgs GetPopupEventArgs(object sender, AvrDragType dragType)
        {
            AsfWizardPopupEventArgs args = null;

            if (PopupShow != null)
            {
                AVRDataObject avrDragObject = sender as AVRDataObject;
                if (avrDragObject != null &&
                    avrDragObject.StatusMessage is List<string>)
                {
                    List<string> modulesList = avrDragObject.StatusMessage as List<string>;
                    Point point = GetRelativePointToHostForm(avrDragObject.Point);
                    string strMessage = string.Empty;
                    BitmapImage img = null;
                    if (dragType == AvrDragType.AddModule)
                    {
                        strMessage = "Add module to selection";
                        object imgObject = TryFindResource("imgDragInsert");
                        if (imgObject != null &&
                            imgObject is BitmapImage)
                        {
                            img = imgObject as BitmapImage;
                        }
                    }
                    else if (dragType == AvrDragType.RemoveModule)
                    {
                        strMessage = "Remove module from selection";
                        object imgObject = TryFindResource("imgDragRemove");
                        if (imgObject != null &&
                            imgObject is BitmapImage)
                        {
                            img = imgObject as BitmapImage;
                        }
                    }

                    args = new AsfWizardPopupEventArgs(ConstructPopupUIElement(modulesList, img, strMessage), point);
                }
            }

            return args;
        }

        private UIElement ConstructPopupUIElement(List<string> message, BitmapImage image, string text)
        {
            addorRemoveImg.Source = image;
            txtAddOrRemoveModules.Text = text;
            moduleItems.ItemsSource = message; 
            return outerStackPanel;
        }

        /// <summary>
        /// Returns the relative location of given X and Y point
        /// </summary>
        private Point GetRelativePointToHostForm(Point point)
        {
            Point absolutePoint = point;
            if (Presenter != null)
            {
                double elementLeftPosition = 0;
                double elementTopPosition = 0;
                Point elementRelativePoint = new Point(elementLeftPosition, elementTopPosition);
                Vector diff = Point.Subtract(point, elementRelativePoint);
                absolutePoint = new Point(diff.X, diff.Y);

            }

            return absolutePoint;
        }

        private void PopUpClose(object sender, EventArgs e)
        {
            if (PopupClose != null)
            {
                PopupClose.Invoke(sender, new AsfWizardPopupEventArgs(this, new Point()));
            }
        }

        private void SelectedModules_DropEventHandler(object sender, EventArgs e)
        {
            PopUpClose(sender, e);
            AVRDataObject avrObj = sender as AVRDataObject;
            if (avrObj != null)
            {
             
                string moduleId = avrObj.DataTransferred as string;
                if (string.IsNullOrEmpty(moduleId) == false)
                {
                    var module = Presenter.GetModuleInfo(moduleId);
                    if (ModuleDragAdded != null && module != null)
                    {
						ModuleSelectionEventArgs args = new ModuleSelectionEventArgs(module, ModuleEventType.Add);
                        ModuleDragAdded(this, args);
                    }
                }
            }
        }

        private void AvailableModules_DropEventHandler(object sender, EventArgs e)
        {
            PopUpClose(sender, e);
            AVRDataObject avrObj = sender as AVRDataObject;
            if (avrObj != null)
            {
                ModuleInfo moduleInfo = avrObj.DataTransferred as ModuleInfo;
                if (ModuleDragRemoved != null && moduleInfo != null)
                {
                    ModuleSelectionEventArgs args = new ModuleSelectionEventArgs(moduleInfo, ModuleEventType.Remove);
                    ModuleDragRemoved(this, args);
                }
            }
        }
        
        #endregion

		#region Event Handling

        void OnSelectedModuleSelectionChanged(object sender, ModuleInfoEventArgs args)
        {
            var moduleInfo = args.ModuleInfo;
            if (moduleInfo != null)
            {
                InfoAndSummaryTab.SelectedModuleChanged(args.ModuleInfo, ModuleSelectionActionType.Remove);
            }
            addRemoveModuleControl.SelectedModuleInfo = moduleInfo;
            
        }

        void onAvailableModuleSelectionChanged(object sender, ModuleInfoEventArgs args)
        {
		    var moduleInfo = args.ModuleInfo;
            if (moduleInfo != null)
            {
                InfoAndSummaryTab.SelectedModuleChanged(args.ModuleInfo, ModuleSelectionActionType.Add);
            }
            addRemoveModuleControl.AvailableModuleInfo = moduleInfo;
		}
 
        #endregion
        void AvailableModulesControlCanAddButtonEnable(object sender, AvailableModulesTreeViewEventArgs args)
        {
            if (args != null && args.ModuleInfo != null && args.IsParent && args.IsTopLevelItem)
                addRemoveModuleControl.AddToSelectionButton.IsEnabled = true;
            else
                addRemoveModuleControl.AddToSelectionButton.IsEnabled = false;
        }

        void SelectedModulesControlCanRemoveButtonEnable(object sender, EventArgs e)
        {
            addRemoveModuleControl.RemoveFromSelectionButton.IsEnabled = SelectedModulesControl.IsTopLevelModuleSelected() ? true : false;
        }


        #region XAML generated code for Test purpose



        #endregion
    }

    public class PopupEventArgs : EventArgs
    {
        public Point Location
        {
            get;
            set;
        }

        public object Message
        {
            get;
            set;
        }

        public AvrDragType DragType
        {
            get;
            set;
        }
    }
}
