/*
 * Board selection dialog that loads its view model on a background STA thread while a progress
 * control stands in for the main grid. The constructor shows the progress control and starts the
 * thread. The thread marshals the outcome back to the UI thread, which either installs the view
 * model or shows the error message. CreateBoardSelectionWindow shows the dialog modally and, on an
 * OK result, copies the chosen board, device and distribution into a SelectedInfo.
 */
namespace Teltarex.Asf_Board.BoardWizard.View
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Asf.Service.Interface;
    using Teltarex.Asf_Board.BoardWizard.Model;
    using Teltarex.Asf_Board.BoardWizard.ViewModel;
    using Teltarex.Studio.Services;
    using Teltarex.VsIde.AvrStudio.AsfWizardElements;
    using Teltarex.VsIde.AvrStudio.Utils;
    using Teltarex.VsIde.AvrStudio.Utils.Windows;
    using Microsoft.VisualStudio.PlatformUI;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.VSHelp;
    using Label = System.Windows.Controls.Label;
    using RadioButton = System.Windows.Controls.RadioButton;

    public partial class BoardSelectionView : DialogWindow
    {
        /// <summary>
        /// Placeholder that occupies MainDockPanel instead of MainGrid while the boards load;
        /// UpdateUiStates swaps the two.
        /// </summary>
        private readonly Teltarex.VsIde.AvrStudio.AsfWizardElements.ProgressControl
            _loadProjectsProgressControl = new Teltarex.VsIde.AvrStudio.AsfWizardElements.ProgressControl();

        /// <summary>
        /// Stays null until AllowBoardProjectTemplateSelection runs, which happens only after a
        /// successful load.
        /// </summary>
        private BoardSelectionViewModel _boardSelectionViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoardSelectionView" /> class.
        /// </summary>
        public BoardSelectionView()
        {
            InitializeComponent();
            // Shows the loading state before the worker starts, so the empty grid is never visible
            // while loading.
            UpdateUiStates(true);
            var threadContent = new Thread(LoadBoardSelectionContent);
            // The thread is set to STA before Start, because the apartment cannot be changed once
            // it is running.
            threadContent.SetApartmentState(ApartmentState.STA);
            threadContent.Start();
        }

        /// <summary>
        /// Loads the BoardSelectionViewModel in a STA thread
        /// </summary>
        private void LoadBoardSelectionContent()
        {
            var exceptionMessage = string.Empty;
            BoardSelectionViewModel boardSelectionViewModel = null;
            try
            {
                boardSelectionViewModel = new BoardSelectionViewModel(
                    new BoardSelectionModel(Package.GetGlobalService(
                        typeof (SAsfService)) as IAsfServiceEx));
                // Any exception thrown here or while building the view model is caught below and
                // reduced to its message.
                boardSelectionViewModel.Initialize();
                boardInfoControl.Initialize(boardSelectionViewModel);
            }
            catch (Exception e)
            {
                exceptionMessage = e.Message;
            }
            finally
            {
                // The view model is installed only if it was built and no non-blank exception
                // message was recorded. Otherwise the error path runs, which also covers a failure
                // in the constructor that leaves the view model null.
                if ((boardSelectionViewModel != null) && string.IsNullOrWhiteSpace(exceptionMessage))
                {
                    // Invoke runs the delegate on this window's dispatcher thread and blocks the
                    // worker until it finishes, so UI state is changed only on the thread that
                    // owns it.
                    Dispatcher.Invoke(DispatcherPriority.Render,
                        new Action<BoardSelectionViewModel>(
                            AllowBoardProjectTemplateSelection), boardSelectionViewModel);
                }
                else
                {
                    Dispatcher.Invoke(DispatcherPriority.Render,
                        new Action<string>(PreventBoardProjectTemplateSelection), exceptionMessage);
                }
            }
        }

        /// <summary>
        /// Allows example project selection
        /// </summary>
        /// <param name="boardSelectionViewModel"></param>
        private void AllowBoardProjectTemplateSelection(BoardSelectionViewModel boardSelectionViewModel)
        {
            UpdateUiStates(false);
            _boardSelectionViewModel = boardSelectionViewModel;
            // The Ok and Close handlers are attached only here, so a dialog whose load failed has
            // no handler that sets a true DialogResult.
            _boardSelectionViewModel.Ok += BoardSelectionViewModelOk;
            _boardSelectionViewModel.Close += BoardSelectionViewModelClose;
            // Setting DataContext last binds the XAML to a view model that already has its
            // handlers attached.
            DataContext = _boardSelectionViewModel;
        }

        /// <summary>
        /// Prevents example project selection
        /// </summary>
        /// <param name="exceptionMessage"></param>
        private void PreventBoardProjectTemplateSelection(string exceptionMessage)
        {
            // Restores the grid even on failure, so the dialog is left usable after the message
            // box is dismissed.
            UpdateUiStates(false);
            MessageBox.Show(exceptionMessage);
        }

        /// <summary>
        /// Creates the board selection window
        /// </summary>
        /// <returns>The required information by wizard</returns>
        public bool CreateBoardSelectionWindow(out SelectedInfo requiredInfo)
        {
            // The out value stays null on every path except a true dialog result.
            requiredInfo = null;

            this.SetDteMainWindowAsOwner();

            var dialogResult = ShowModal();

            // A true result comes from BoardSelectionViewModelOk, which is attached only once
            // _boardSelectionViewModel is set, so the selections read below come from a loaded
            // view model.
            if (dialogResult.HasValue && dialogResult.Value) {
                requiredInfo = new SelectedInfo()
                                   {
                                       SelectedBoardId = _boardSelectionViewModel.SelectedBoard.BoardId,
                                       SelectedDevice = _boardSelectionViewModel.SelectedDevice.Name,
                                       SelectedVersionText =
                                           _boardSelectionViewModel.SelectedDistribution.VersionText,
                                       SelectedContentId =
                                           _boardSelectionViewModel.SelectedDistribution.ContentId
                                   };
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates UI states
        /// </summary>
        /// <param name="isLoading">is loading</param>
        private void UpdateUiStates(bool isLoading)
        {
            if (isLoading)
            {
                // Exactly one of MainGrid and the progress control is a child of MainDockPanel at
                // a time; each branch removes one and adds the other.
                MainDockPanel.Children.Remove(MainGrid);
                MainDockPanel.Children.Add(_loadProjectsProgressControl);
                _loadProjectsProgressControl.SetStatusMessage("Loading Boards...Please wait...");
                _loadProjectsProgressControl.SetProgressStatusIndeterminate(true);
            }
            else
            {
                MainDockPanel.Children.Remove(_loadProjectsProgressControl);
                MainDockPanel.Children.Add(MainGrid);
            }
        }

        private void BoardSelectionViewModelClose(object sender, EventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void BoardSelectionViewModelOk(object sender, EventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Resolves the help keyword attached to the command's source element and opens the
        /// matching Visual Studio help topic. Nothing happens if the source is not a
        /// FrameworkElement, has no keyword, or the help service is unavailable.
        /// </summary>
        private void CommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var element = e.Source as FrameworkElement;
            if (element != null)
            {
                var help = HelpProvider.GetHelpString(element);
                if (help != null)
                {
                    var helpService = Package.GetGlobalService(typeof (SVsHelp)) as Help;
                    if (helpService != null)
                        helpService.DisplayTopicFromF1Keyword(help);
                }
            }
        }

        private void ExtensionTypesComboBoxPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the tunnelling preview event handled stops the wheel event from reaching the
            // combo box's own handlers.
            e.Handled = true;
        }

    }
}
