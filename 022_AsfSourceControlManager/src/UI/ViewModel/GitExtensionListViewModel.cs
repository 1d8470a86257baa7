/*
 * Holds the list of repository items shown by a view and a cancel command that raises Close. The
 * parameterless constructor fills the list with one item view model for each repository returned
 * by AsfGitRepositoryManager, and shows a wait cursor on the main window while it does so.
 */
namespace Asf.SourceControlManager.UI.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;
    using Asf.SourceControlManager.UI.ViewModelUtils;    
    public class GitExtensionListViewModel
    {      
        private ObservableCollection<GitExtensionListItemViewModel> _viewItemModels = new ObservableCollection<GitExtensionListItemViewModel>();

        public GitExtensionListViewModel(ObservableCollection<GitExtensionListItemViewModel> gitExtensionListItemViewModels)
        {
                // The command carries no CanExecute predicate, so it is always enabled.
                CancelClick = new RelayCommand(CancelClickedCallBack);
                ViewItemModels = gitExtensionListItemViewModels;
        }

        public event EventHandler Close;
        /// <summary>
        /// Delegates to the main constructor with the list that ConstructViewItemModels builds, so
        /// repositories are loaded synchronously during construction.
        /// </summary>
        public GitExtensionListViewModel() :
            this(ConstructViewItemModels())
        {
        }

        public ObservableCollection<GitExtensionListItemViewModel> ViewItemModels
        {
            get
            {
                return _viewItemModels;
            }
            set
            {
                _viewItemModels = value;
            }
        }

        public ICommand CancelClick { get; set; }

        private void CancelClickedCallBack()
        {
            if (this.Close != null)
                Close(this, new EventArgs());
        }

        private static ObservableCollection<GitExtensionListItemViewModel> ConstructViewItemModels()
        {
            // Application.Current is null outside a running WPF application, for instance under
            // tests, and the cursor is then left alone.
            if (Application.Current != null)
            {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;
            }

            var asfGitRepositories = AsfGitRepositoryManager.Instance.GetAllRepositories(); 
            var models = new ObservableCollection<GitExtensionListItemViewModel>();

            foreach (var item in asfGitRepositories)
            {
                var listItemViewModel = new GitExtensionListItemViewModel(item);                
                models.Add(listItemViewModel);
            }

            if (Application.Current != null)
            {
                Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
            }

            return models;
        }
    }
}
