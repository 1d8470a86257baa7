/*
 * Code-behind for a dialog bound to a ModifiedFileListViewModel, which closes the window by
 * raising its Close event.
 */
using System;
using Teltarex.Acme.Wizard.Pages.ViewModel;
using Microsoft.VisualStudio.PlatformUI;

namespace Teltarex.Acme.Wizard.Pages.View
{
    /// <summary>
    /// Interaction logic for ModifiedFileListView.xaml
    /// </summary>
    public partial class ModifiedFileListView : DialogWindow
    {
        private ModifiedFileListViewModel _modifiedFileListViewModel;

        /// <summary>
        /// This constructor sets no DataContext and subscribes to nothing, so the view model cannot
        /// close the window.
        /// </summary>
        public ModifiedFileListView()
        {
            InitializeComponent();
        }

        public ModifiedFileListView(ModifiedFileListViewModel modifiedFileListViewModel)
        {
            // The view model is assigned and subscribed before InitializeComponent, so bindings
            // already see it while the XAML loads. A null argument would throw on the
            // subscription.
            DataContext = _modifiedFileListViewModel = modifiedFileListViewModel;
            _modifiedFileListViewModel.Close += ModifiedFileListViewModelClose;
            InitializeComponent();
        }

        private void ModifiedFileListViewModelClose(object sender, EventArgs e)
        {
            Close();
        }
    }
}
