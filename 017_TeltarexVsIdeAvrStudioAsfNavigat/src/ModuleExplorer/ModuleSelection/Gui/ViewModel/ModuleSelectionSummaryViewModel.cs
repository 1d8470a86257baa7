/*
 * Holds the summary data for a project: an observable collection of SummaryInfo with
 * property-change notification, plus a command for selected-item changes. Initialize must run
 * first, since until then SummaryInfos, SelectedItemChanged and Project are all null.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Teltarex.VsIde.AvrStudio.Asf.Common.EventArg;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils;
using EnvDTE;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DataModel;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.ViewModel
{
    using Project = EnvDTE.Project;
    public class ModuleSelectionSummaryViewModel : ISummaryViewModel, INotifyPropertyChanged
    {
        private ICommand _selectedItemChanged;
        private ObservableCollection<SummaryInfo> _summaryInfos;
        private Project _project;

        /// <summary>
        /// Assigns the collection field directly, so no PropertyChanged is raised here.
        /// SelectedItem is given a fresh object so that it starts out non-null.
        /// </summary>
        public void Initialize(Project project)
        {
            _project = project;
            _summaryInfos = new ObservableCollection<SummaryInfo>();
            _selectedItemChanged = new RelayCommand<DependencyPropertyEventArgs>(OnSelectedItemChanged);
            SelectedItem = new object();

        }

        public object SelectedItem { get; set; }

        public virtual ICommand SelectedItemChanged
        {
            get { return _selectedItemChanged; }
        }
             
        private void OnSelectedItemChanged(DependencyPropertyEventArgs args)
        {
            if (args.DependencyPropertyChangedEventArgs.NewValue != null)
            {
                if (args.DependencyPropertyChangedEventArgs.NewValue != null)
                {
                    var summaryInfo = args.DependencyPropertyChangedEventArgs.NewValue as SummaryInfo;
                }
            }
        }
             
        /// <summary>
        /// The setter raises PropertyChanged so bindings re-read the new collection; the string
        /// passed must match the property name.
        /// </summary>
        public ObservableCollection<SummaryInfo> SummaryInfos
        {
            get { return _summaryInfos; }
            set
            {
                _summaryInfos = value;
                NotifiyPropertyChanged("SummaryInfos");
            }
        }

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        private void NotifiyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
     
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the project the summary belongs to.
        /// </summary>
        public Project Project { get { return _project; } }
    }
}
