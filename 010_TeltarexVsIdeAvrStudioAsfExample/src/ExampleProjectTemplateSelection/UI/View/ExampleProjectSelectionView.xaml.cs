/*
 * Hosts the example project selection dialog and builds its view model on a background thread
 * while a progress control takes the place of the content. The constructor swaps the content out,
 * starts an STA thread that constructs an ExampleProjectSelectionViewModel, and then sets up test
 * automation. The thread returns to the UI through the Dispatcher. On success the view model
 * becomes the DataContext and its Close event closes the window. On failure the error message is
 * shown unless an integration test is running. In both cases the content is restored and
 * ProjectLoadCompleted is raised.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Teltarex.VsIde.AvrStudio.AsfWizardElements;

using Asf.Service.Interface;

using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Properties;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Automation;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.VSHelp;

using Teltarex.VsIde.AvrStudio.Utils;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.View
{
    /// <summary>
    /// Interaction logic for ExampleProjectSelectionView.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ExampleProjectSelectionView : DialogWindow, IHostForm
    {
        /// <summary>
        /// Placeholder shown in parentPanelExampleProject while loading; UpdateUIStates swaps it
        /// with panelExampleProject.
        /// </summary>
        private readonly AsfWizardElements.ProgressControl _loadProjectsProgressControl = new AsfWizardElements.ProgressControl();
        /// <summary>
        /// Stays null until the background load succeeds, and remains null if the load fails.
        /// </summary>
        private ExampleProjectSelectionViewModel _exampleProjectSelectionViewModel;

        /// <summary>
        /// Represents the event handler of this view
        /// </summary>
        public EventHandler ProjectLoadCompleted;

        /// <summary>
        /// Initializes a new instance of the ProjectCreationDialog class.
        /// </summary>
        public ExampleProjectSelectionView()
        {
            InitializeComponent();
            UpdateUIStates(true);

            // Load examples asynchroniously.
            var threadLoadData = new System.Threading.Thread(ExecuteLoadExampleProjectTemplatesAsync);
            // SetApartmentState has to be called before Start; afterwards it throws.
            threadLoadData.SetApartmentState(System.Threading.ApartmentState.STA);
            threadLoadData.Start();
            // This runs before any load callback can run. The worker uses Dispatcher.Invoke to
            // post its callbacks to this window's thread, and that thread is busy running this
            // constructor. As a result, automation is set up before ProjectLoadCompleted can be
            // raised.
            InitializeAutomation();
        }

        public Window Window
        {
            get { return this; }
        }

        public ExampleProjectSelectionViewModel ExampleProjectSelectionViewModel
        {
            get
            {
                return _exampleProjectSelectionViewModel;
            }
        }

        /// <summary>
        /// Sets search text on textbox for automated intergration tests
        /// NOTE: Do not remove. Used in automation.
        /// </summary>
        /// <param name="searchText">Search text to be searched</param>
        public void SetSearchText(string searchText)
        {
            SearchProjectsTextbox.Text = searchText;
        }

        private void Close(object sender, EventArgs e)
        {
            if (sender is ExampleProjectSelectionViewModel)
            {
                // Copies the dialog result chosen in the view model. Closing through any other
                // sender leaves DialogResult unchanged.
                DialogResult = ((ExampleProjectSelectionViewModel)sender).DialogResult;
            }
            Close();
        }

        private void CommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Show help
            // The Source of the event will be the control with focus when F1 is pressed
            var source = e.Source as FrameworkElement;
            if (source != null)
            {
                // A null help string means the focused control has no F1 keyword, so no help is
                // shown.
                string helpString = HelpProvider.GetHelpString(source);
                if (helpString != null)
                {
                    var helpService = (Help)Package.GetGlobalService(typeof(SVsHelp));
                    if (helpService != null)
                    {
                        helpService.DisplayTopicFromF1Keyword(helpString);
                    }
                }
            }
        }

        private void OnSearchForProjectsTextboxTextChanged(object sender, RoutedEventArgs e)
        {
            var searchText = SearchProjectsTextbox.Text.Trim();
            // Searching is skipped until loading succeeds; before the view model is assigned, or after a failed
            // load, this field is null.
            if (_exampleProjectSelectionViewModel != null)
            {
                _exampleProjectSelectionViewModel.OnSearchForProjectsTextboxTextChanged(searchText);
            }
        }

        private void ExecuteLoadExampleProjectTemplatesAsync()
        {
            // An empty message means success; a non-blank message marks a failed load.
            string exceptionMessage = string.Empty;
            ExampleProjectSelectionViewModel viewModel = null;
            try
            {
                // Take spot for resource intensive actions.
                viewModel = new ExampleProjectSelectionViewModel(this, null);
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
            }
            finally
            {
                // Success needs both a constructed view model and no message. If the constructor
                // throws, viewModel stays null and the failure branch runs, even when the
                // exception message is empty.
                if (viewModel != null && string.IsNullOrWhiteSpace(exceptionMessage))
                {
                    // Invoke blocks this worker until the UI thread has run the callback, so every
                    // UI change happens on the dispatcher thread.
                    Dispatcher.Invoke(DispatcherPriority.Render, new Action<ExampleProjectSelectionViewModel>(AllowExampleProjectTemplateSelection), viewModel);
                }
                else
                {
                    Dispatcher.Invoke(DispatcherPriority.Render, new Action<string>(PreventExampleProjectTemplateSelection), exceptionMessage);
                }
            }
        }

        /// <summary>
        /// Allow the user to close successfully this dialog
        /// </summary>
        /// <param name="exampleProjectSelectionViewModel">the initialized viewmodel</param>
        private void AllowExampleProjectTemplateSelection(ExampleProjectSelectionViewModel exampleProjectSelectionViewModel)
        {
            UpdateUIStates(false);
            _exampleProjectSelectionViewModel = exampleProjectSelectionViewModel;
            // Subscribing to this event is what lets the view model close the dialog.
            _exampleProjectSelectionViewModel.Close += Close;
            DataContext = _exampleProjectSelectionViewModel;

            NotifyProjectLoaded();
        }

        /// <summary>
        /// Close the window with an error message
        /// </summary>
        /// <param name="exceptionMessage">exception message</param>
        private void PreventExampleProjectTemplateSelection(string exceptionMessage)
        {
            UpdateUIStates(false);
            // MessageBox.Show is modal, so test runs skip it. The dialog stays open and only the
            // notification is sent.
            if (!AsfExampleProjectSearchAutomation.Instance.IsRunFromIntegrationTestContext)
            {
                MessageBox.Show(exceptionMessage);
            }

            // Raised on failure as well, so listeners learn that loading ended whatever the
            // outcome.
            NotifyProjectLoaded();
        }

        private void UpdateUIStates(bool isLoading)
        {
            if (isLoading)
            {
                // Removing the content and appending the progress control puts the control in its
                // place. When loading ends the reverse happens, and the content is appended as the
                // last child.
                parentPanelExampleProject.Children.Remove(panelExampleProject);
                parentPanelExampleProject.Children.Add(_loadProjectsProgressControl);
                _loadProjectsProgressControl.SetStatusMessage(Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Properties.Resources.LoadingExampleProjectsInProgress);
                _loadProjectsProgressControl.SetProgressStatusIndeterminate(true);
            }
            else
            {
                parentPanelExampleProject.Children.Remove(_loadProjectsProgressControl);
                parentPanelExampleProject.Children.Add(panelExampleProject);
            }
            // The header, the info controls and the OK/Cancel view stay disabled during the whole
            // load, so they cannot be used without a view model.
            panelHeader.IsEnabled = !isLoading;
            ctrlAvrProjectInfo.IsEnabled = !isLoading;
            ctrlExampleProjectInfoPage.IsEnabled = !isLoading;
            ctrlExampleProjeOkCancelView.IsEnabled = !isLoading;
        }

        private void InitializeAutomation()
        {
            if (AsfExampleProjectSearchAutomation.Instance.IsRunFromIntegrationTestContext)
            {
                AsfExampleProjectSearchAutomation.Instance.Initialize(this);
            }
        }

        private void NotifyProjectLoaded()
        {
            if (ProjectLoadCompleted != null)
            {
                ProjectLoadCompleted(this, new EventArgs());
            }
        }
    }
}
