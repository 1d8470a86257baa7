/*
 * Code-behind for the extension list window: it binds the given view model as DataContext and
 * closes the window when that view model raises Close.
 */
namespace Asf.SourceControlManager.UI.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using ViewModel;

    /// <summary>
    ///     Interaction logic for GitExtensionListWindow.xaml
    /// </summary>
    [Service.Interface.ExcludeFromCoverage]
    public partial class GitExtensionListWindow
    {
        public GitExtensionListWindow(GitExtensionListViewModel gitExtensionListViewModel)
        {
            InitializeComponent();
            GitExtensionListViewModel = gitExtensionListViewModel;
            DataContext = GitExtensionListViewModel;
            // Lets the view model end the dialog without knowing the window type.
            GitExtensionListViewModel.Close += ViewModelClose;
        }

        public GitExtensionListViewModel GitExtensionListViewModel { get; set; }

        private void ViewModelClose(object sender, EventArgs eventArgs)
        {
            Close();
        }
    }
}
