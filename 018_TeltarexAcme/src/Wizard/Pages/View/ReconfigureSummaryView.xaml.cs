using System.Windows;
using Teltarex.Acme.Wizard.Pages.ViewModel;
using System.ComponentModel;

namespace Teltarex.Acme.Wizard.Pages.View
{
    /// <summary>
    /// Interaction logic for ReconfigureSummaryView.xaml
    /// </summary>
    public partial class ReconfigureSummaryView
    {
        // Private variables
        private readonly ReconfigureSummaryViewModel _reconfigureViewModel;

        #region Constructor

        public ReconfigureSummaryView(ReconfigureSummaryViewModel reconfigureViewModel)
        {
            InitializeComponent();
            _reconfigureViewModel = reconfigureViewModel;
            // Bindings in the XAML resolve against this view model.
            this.DataContext = _reconfigureViewModel;

            // Lets the view model close the dialog itself; the lambda keeps this window reachable
            // while the view model lives.
            _reconfigureViewModel.Close += (s, e) => Close();
        }
        #endregion

        #region Events

        /// <summary>
        /// Called when [close button click]. Used to close this window.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        /// <summary>
        /// Selections are cleared on every close path, whether the button, the view model event or
        /// the title bar.
        /// </summary>
        private void DialogWindow_Closing(object sender, CancelEventArgs e)
        {
            if (_reconfigureViewModel != null)
                _reconfigureViewModel.ClearSelections();
        }
    }
}
