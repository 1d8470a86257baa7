/*
 * A WPF control that steps a user through the pages an IAsfWizard supplies, showing one page at a
 * time in panelWizardPages with Previous, Next, Finish and Cancel buttons. Initialize stores the
 * host form and wizard. Outside automation it shows a progress placeholder, locks navigation and
 * initializes the wizard on a worker thread, then marshals PopulateUiElements back to the
 * dispatcher to load and show the pages. Under automation it only initializes the wizard and loads
 * no pages. _currentPageIndex tracks the shown page, and wizard events lock or restore the buttons
 * while operations run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Teltarex.Studio.Services;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    /// <summary>
    /// Interaction logic for AsfWizardControl.xaml
    /// </summary>
    public partial class AsfWizardControl
    {
        /// <summary>
        /// Pages in the wizard's order, filled once by LoadWizardPages; _currentPageIndex indexes
        /// into this list.
        /// </summary>
        private readonly List<IAsfWizardPage> _wizardPages = new List<IAsfWizardPage>();

        private IAsfWizardHostForm _hostForm;
        private IAsfWizard _wizard;
        /// <summary>
        /// Placeholder that fills panelWizardPages while loading; PopulateUiElements removes it
        /// before the first page is shown.
        /// </summary>
        private readonly ProgressControl _loadProjectsProgressControl = new ProgressControl();
        /// <summary>
        /// Starts at 0, so the first page is the one displayed once loading ends.
        /// </summary>
        private int _currentPageIndex;

        /// <summary>
        /// Opened by the Getting Started button and also put into that button's tooltip by
        /// ProgressEnded.
        /// </summary>
        public const string gettingStartedUrl = "http://docs.vendor.example/Images/software-framework-user-guide.pdf";
        public const string referencemanualUrl = "http://docs.vendor.example/Images/doc8432.pdf";

        public AsfWizardControl()
        {
            IsRunFromAutomation = false;
            _currentPageIndex = 0;
            InitializeComponent();
        }

        /// <summary>
        /// Must be set before Initialize, because Initialize reads it to choose between the
        /// background-load path and the synchronous automation path.
        /// </summary>
        public bool IsRunFromAutomation { get; set; }

        public void Initialize(IAsfWizardHostForm form, IAsfWizard wizard)
        {
            _hostForm = form;
            _wizard = wizard;
            if (IsRunFromAutomation == false)
            {
                _loadProjectsProgressControl.SetStatusMessage(AsfWizardState.IsFirstTimeLaunch
                                                                  ? "ASF Wizard is preparing for its first time use"
                                                                  : "Loading modules");
                // Indeterminate mode animates without a value, since the load length is unknown.
                _loadProjectsProgressControl.SetProgressStatusIndeterminate(true);
                panelWizardPages.Children.Add(_loadProjectsProgressControl);
                panelWizardPages.UpdateLayout();

                // Navigation stays disabled until ProgressEnded; if page population throws,
                // ProgressEnded is skipped and the panel stays disabled.
                ProgressStarted();

                var th = new Thread(ExecuteLoadAsync);
                // The apartment must be set before Start, because a running thread's apartment
                // state cannot be changed.
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
            else
            {
                // Automation path: the wizard is initialized synchronously, but no pages are
                // loaded or displayed here.
                InitializeWizard();
            }
            // The first page has no predecessor, so Previous starts disabled on both paths.
            buttonPrevious.IsEnabled = false;
        }

        #region AsynchronousLoad immplementation

        /// <summary>
        /// Runs on the worker thread. A failure in InitializeWizard is only traced, and the finally
        /// block still attempts page population, which reports its own failure if the wizard was
        /// left unusable.
        /// </summary>
        private void ExecuteLoadAsync()
        {
            try
            {
                InitializeWizard();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
            finally
            {
                // Invoke blocks the worker until page population finishes. An exception rethrown
                // there is raised on this worker thread and traced here.
                try
                {
                    // PopulateUiElements touches WPF elements, so it must run on the control's
                    // dispatcher thread rather than on this worker.
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(PopulateUiElements));
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
        }
        
        private void ProgressStarted()
        {
            PanelNavigationButtons.IsEnabled = false;
        }

        /// <summary>
        /// Re-enables navigation after loading. The About button, version labels and both
        /// documentation buttons are revealed only when the wizard asks for them.
        /// </summary>
        private void ProgressEnded()
        {
            PanelNavigationButtons.IsEnabled = true;
            if (_wizard.IsAboutRequired)
            {
                buttonAbout.Visibility = Visibility.Visible;
                labelVersion.Visibility = Visibility.Visible;
                labelVersionText.Content = _wizard.Versiontext();
                labelVersionText.Visibility = Visibility.Visible;
                ButtonGettingStarted.Visibility = Visibility.Visible;
                ButtonGettingStarted.ToolTip = string.Format("{0} Go to online content at: {1}", "GettingStarted -", gettingStartedUrl);
                ButtonReferenceManual.Visibility = Visibility.Visible;
                ButtonReferenceManual.ToolTip = string.Format("{0} Go to online content at: {1}", "ReferenceManual -", referencemanualUrl);
            }
        }

        #endregion

        /// <summary>
        /// Order matters: pages are loaded before the placeholder is removed, so the panel is empty
        /// when DisplayWizardPage adds the first page. IsFirstTimeLaunch is cleared only on
        /// success, so after a failure the next launch shows the first-time message again. On
        /// failure the error is reported with status code 14000 when the service is available, then
        /// rethrown out of Dispatcher.Invoke.
        /// </summary>
        private void PopulateUiElements()
        {
            try
            {
                LoadWizardPages();
                panelWizardPages.Children.Remove(_loadProjectsProgressControl);
                panelWizardPages.UpdateLayout();
                DisplayWizardPage(_currentPageIndex);
                _hostForm.Title = _wizard.Title;
                ProgressEnded();
                AsfWizardState.IsFirstTimeLaunch = false;
            }
            catch (Exception ex)
            {

                // The global service may be absent or of another type; the as-cast plus null check
                // skips reporting in that case.
                IStatusReportService statusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

                if (statusReportService != null)
                {
                    statusReportService.ReportStatus(new Status(14000, StatusSeverity.Error,
                                                                "Could not populate wizard information",
                                                                ex));
                }
                throw;
            }
        }

        /// <summary>
        /// Forwarded from the host form's command binding to the wizard.
        /// </summary>
        public void CommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _wizard.CommandBindingExecuted(sender,e);
        }

        private void InitializeWizard()
        {
            // The wizard gets a null state here. Handlers are attached only after Initialize
            // returns, so events raised during Initialize are not seen by this control.
            _wizard.Initialize(null);
            _wizard.OnPerformOperationExecution += _wizard_OnPerformOperationExecution;
            _wizard.OnHandleErrorWhenExecutingActions += _wizard_OnHandleErrorWhenExecutingActions;
        }

        /// <summary>
        /// Restores navigation after a failed operation, based on position. For example, with 3
        /// pages at index 1, both Next and Previous are enabled; at index 2, Next is disabled.
        /// Finish is re-enabled in every case.
        /// </summary>
        private void _wizard_OnHandleErrorWhenExecutingActions(object sender, EventArgs e)
        {
            buttonNext.IsEnabled = _currentPageIndex < _wizardPages.Count - 1;
            buttonPrevious.IsEnabled = _currentPageIndex > 0;
            buttonFinish.IsEnabled = true;
        }

        private void _wizard_OnPerformOperationExecution(object sender, EventArgs e)
        {
            PrepareControlsForOperationExecution();
        }

        /// <summary>
        /// Locks every navigation button while the wizard runs an operation; in this control only
        /// the error handler turns them back on.
        /// </summary>
        private void PrepareControlsForOperationExecution()
        {
            buttonPrevious.IsEnabled = false;
            buttonNext.IsEnabled = false;
            buttonFinish.IsEnabled = false;
        }

        #region Private methods

        /// <summary>
        /// Every page receives the wizard's State object. A null page makes AddPage throw, which
        /// stops loading; pages added before it stay in the list.
        /// </summary>
        private void LoadWizardPages()
        {
            foreach (var wizardPage in _wizard.Pages)
            {
                AddPage(wizardPage, _wizard.State);
            }
        }

        private void AddPage(IAsfWizardPage wizardPage, IAsfWizardState state)
        {
            if (wizardPage == null)
            {
                throw new ArgumentNullException("wizardPage");
            }
            // Pages are initialized and hooked to the popup handlers before they are ever
            // displayed.
            wizardPage.Initialize(state);
            wizardPage.PopupShow += wizardPage_PopupShow;
            wizardPage.PopupClose += wizardPage_PopupClose;
            _wizardPages.Add(wizardPage);
        }

        private void DisplayWizardPage(int currentPageIndex)
        {
            // Returns without changing anything when no pages were loaded.
            if (IsValidWizardPageIndex() == false)
            {
                return;
            }

            // Remove current page
            if (panelWizardPages.Children.Count > 0)
            {
                // Only the first child is treated as the current page. LeavePage is called before
                // removal, so the page can react while still in the panel.
                var currentPage = panelWizardPages.Children[0] as IAsfWizardPage;
                if (currentPage != null)
                {
                    currentPage.LeavePage();
                    panelWizardPages.Children.Remove(currentPage as UserControl);
                    panelWizardPages.UpdateLayout();
                }
            }

            // Load new page
            var newWizardPage = _wizardPages[currentPageIndex];
            if (newWizardPage != null)
            {
                // The page is added and laid out before LoadPage, so LoadPage runs with the page
                // already in the visual tree; the header then takes its title.
                panelWizardPages.Children.Add(newWizardPage as UserControl);
                panelWizardPages.UpdateLayout();
                newWizardPage.LoadPage();
                textBlockHeader.Text = newWizardPage.PageTitle;
            }

            // The index is updated only after the swap, so the handlers below read the new
            // position.
            _currentPageIndex = currentPageIndex;
        }

        private bool IsValidWizardPageIndex()
        {
            return _wizardPages.Count > 0 &&
                   _currentPageIndex >= 0 &&
                   _currentPageIndex < _wizardPages.Count;
        }

        #endregion

        #region Event Handlers

        private void ButtonAboutClick(object sender, RoutedEventArgs e)
        {
            _wizard.DisplayAbout();
        }

        private void ButtonCancelClick(object sender, RoutedEventArgs e)
        {
            _hostForm.CloseForm(false);
        }

        private void ButtonFinishClick(object sender, RoutedEventArgs e)
        {
            _wizard.FinishClicked();
        }

        private void ButtonNextClick(object sender, RoutedEventArgs e)
        {
            // For example, with 3 pages at index 1, Next shows page 2; the second check then finds
            // 2 == Count - 1 and disables Next. Previous is enabled because the page shown is no
            // longer the first.
            if (_currentPageIndex < _wizardPages.Count - 1)
            {
                buttonPrevious.IsEnabled = true;
                DisplayWizardPage(_currentPageIndex + 1);
            }
            if (_currentPageIndex == _wizardPages.Count - 1)
            {
                buttonNext.IsEnabled = false;
            }
        }

        private void ButtonPreviousClick(object sender, RoutedEventArgs e)
        {
            // Mirrors Next: moving back from index 1 to 0 re-enables Next and then disables
            // Previous.
            if (_currentPageIndex > 0)
            {
                buttonNext.IsEnabled = true;
                DisplayWizardPage(_currentPageIndex - 1);
            }
            if (_currentPageIndex == 0)
            {
                buttonPrevious.IsEnabled = false;
            }
        }

        private void ButtonGettingStartedClick(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenUrl(gettingStartedUrl);
            }
            catch(Exception eMessage)
            {
                Trace.WriteLine(eMessage.Message);
            }
        }

        private void ButtonReferenceManualClick(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenUrl(referencemanualUrl);
            }
            catch(Exception eMessage)
            {
                Trace.WriteLine(eMessage.Message);
            }
        }

        /// <summary>
        /// Does nothing for a null or empty URL. Process.Start hands the URL to the shell's default
        /// handler, and any failure is shown as a warning box instead of being thrown.
        /// </summary>
        public static void OpenUrl(string url)
        {
            try
            {
                if (!string.IsNullOrEmpty(url))
                    Process.Start(url);
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format("Could not navigate to page. {0}", e.Message), "Failed to load the content", MessageBoxButton.OK,
                                MessageBoxImage.Warning);
            }
        }

        #endregion

        /// <summary>
        /// A null event argument closes the popup. Otherwise the content is replaced, the popup is
        /// opened if needed, and it is placed at the page-supplied point, sized to the popup's
        /// current actual width and height.
        /// </summary>
        private void wizardPage_PopupShow(object sender, AsfWizardPopupEventArgs e)
        {
            if (e != null)
            {
                UpdatePopupDetails(e);

                Point location = e.Location;

                if (PopUpDragMessage.IsOpen == false)
                {
                    PopUpDragMessage.IsOpen = true;
                }

                var rectangle = new Size(PopUpDragMessage.ActualWidth, PopUpDragMessage.ActualHeight);
                PopUpDragMessage.PlacementRectangle = new Rect(location, rectangle);
            }
            else
            {
                if (PopUpDragMessage.IsOpen)
                {
                    PopUpDragMessage.IsOpen = false;
                }

            }
        }

        private void UpdatePopupDetails(AsfWizardPopupEventArgs eventArgs)
        {
            // When PopupWindow is null, the previous popup content is kept.
            if (eventArgs != null && eventArgs.PopupWindow != null)
            {
                popupBorder.Child = eventArgs.PopupWindow;
            }
        }

        private void wizardPage_PopupClose(object sender, AsfWizardPopupEventArgs e)
        {
            if (PopUpDragMessage.IsOpen)
            {
                PopUpDragMessage.IsOpen = false;
            }
        }

        /// <summary>
        /// Called from the host form's Loaded handler; what runs is decided by the wizard.
        /// </summary>
        internal void OnExecAutomationTests()
        {
            _wizard.OnExecAutomationTests();
        }
    }
}
