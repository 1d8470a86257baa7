/*
 * View model for the example project selection dialog. It is also the view that its presenter
 * drives: the presenter supplies device families and category filters and calls back with search
 * results, which are applied on the window's dispatcher by setting IsVisible on each
 * ExampleProjectInfo. Filter and search changes are forwarded to a tab control view model, which
 * reloads its selected tab. Selecting a project fills the shared ExampleProjectParams with a
 * generated project name, device and distribution data, then raises
 * SelectedExampleProjectItemChanged for the Ok/Cancel view model. The Ok/Cancel view model's
 * create and cancel events set DialogResult and raise Close for the hosting window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Utils;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;
using Teltarex.VsIde.AvrStudio.Utils;
using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    using Project = EnvDTE.Project;

    public class ExampleProjectSelectionViewModel :
        ViewModelBase<ExampleProjectSelectionViewModel>, IExampleProjectTemplateSelectionView<SearchData, ICollection<List<object>>>
    {
        #region Fields

        /// <summary>
        /// Supplied by the caller or created and initialized in the constructor; it is never
        /// reassigned.
        /// </summary>
        private readonly IExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>> _presenter;

        private string _searchText = string.Empty;
        private string _selectedDeviceFamily;
        private string _selectedCategory;
        private ExampleProjectInfo _currentExampleProjectInfo;
        private ExampleProjectParams _currExampleProjectCreationParams;
        private ExampleProjectTabControlViewModel _exTabViewControlViewModel; 
        /// <summary>
        /// Stays null until Ok succeeds (true) or Cancel is pressed (false).
        /// </summary>
        public bool? DialogResult = null;
        #endregion

        public ExampleProjectSelectionViewModel(IHostForm hostForm, IExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>> presenter = null)
        {
            HostForm = hostForm;
            if (presenter != null)
            {
                _presenter = presenter;
            }
            else
            {
                // When no presenter is supplied, one is created around this instance, so the
                // presenter's callbacks come back into this view model.
                _presenter = new ExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>>(this);
                _presenter.Initialize();
            }
            // The tab view model is created before the Ok/Cancel view model and the parameters.
            // TriggerRefresh and UpdateTreeItemCount call into it without a null check.
            _exTabViewControlViewModel = new ExampleProjectTabControlViewModel(this);
            _currentExampleProjectInfo = new ExampleProjectInfo();
            // Add to Solution is the default only when a saved solution is open. Otherwise the
            // dialog starts in "Create New Solution" mode.
            var enableSolution = EnableAddToSolution();
            _currExampleProjectCreationParams = new ExampleProjectParams
            {
                ProjectDirectory = GetDefaultBaseFolderForProjectCreation(),
                ProjectName = "ASFProject",
                SolutionName = "ASFProject",
                DeviceName = "No Device",
                SelectedCreationType = enableSolution ? "Add to Solution" : "Create New Solution",
                IsSolutionEnabled = enableSolution,
            };
            // This must follow the parameter setup, because the Ok/Cancel constructor captures
            // CurrExampleProjectCreationParams once.
            OkCancelViewModel = new ExampleProjectOkCancelViewModel(this);
            OkCancelViewModel.CreateExampleProject += CreateExampleProject;
            OkCancelViewModel.CancelExampleProject += CancelExampleProject;

        }
        public IExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>> Presenter
        {
            get { return _presenter; }
        }

        public System.Collections.Generic.IList<string> DeviceFamily
        {
            // Reading this list also resets the selected family to the first display name whenever
            // the presenter has device families. It does not rebuild the tab view model the way
            // the setter does.
            get { return GetDeviceFamilies(); }
        }

        public string SelectedDeviceFamily
        {
            get { return _selectedDeviceFamily; }
            set
            {
                _selectedDeviceFamily = value;
                // Changing the family replaces the whole tab view model. The
                // ExTabViewControlViewModel setter then notifies bindings and reloads the new
                // selected tab.
                ExTabViewControlViewModel = new ExampleProjectTabControlViewModel(this);
            }
        }

        public string SelectedDeviceFamilyFilterText
        {
            get
            {
                return SelectedDeviceFamily;
            }
        }

        public IList<string> Categories
        {
            // Reading the list resets the selected category to the first filter name each time,
            // without triggering a refresh.
            get { return GetCategoryFilters(); }
        }

        public string SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                _selectedCategory = value;
                TriggerRefresh();
            }
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                // Only the field is stored here, with no refresh. Search-driven refreshes go
                // through OnSearchForProjectsTextboxTextChanged.
                _searchText = value;
            }
        }

        public ExampleProjectTabControlViewModel ExTabViewControlViewModel
        {
            get
            {
                return _exTabViewControlViewModel;
            }
            set
            {
                _exTabViewControlViewModel = value;
                NotifyPropertyChanged("ExTabViewControlViewModel");
                TriggerRefresh();
            }
        }

        #region Example Project Info
        
        public ExampleProjectParams CurrExampleProjectCreationParams
        {
            get { return _currExampleProjectCreationParams; }
            set
            {
                _currExampleProjectCreationParams = value;
                NotifyPropertyChanged("CurrExampleProjectCreationParams");
            }
        }

        public ExampleProjectOkCancelViewModel OkCancelViewModel { get; set; }

        public ExampleProjectInfo CurrentExampleProjectInfo
        {
            get
            {
                return _currentExampleProjectInfo;
            }
            set
            {
                _currentExampleProjectInfo = value;
                NotifyPropertyChanged("CurrentExampleProjectInfo");
            }
        }
        #endregion
        public event SelectedExampleProjectItemChangedHandler SelectedExampleProjectItemChanged;

        public IHostForm HostForm { get; private set; }

        public event EventHandler Close;

        /// <summary>
        /// The text is stored and the current tab is reloaded on every change.
        /// </summary>
        public void OnSearchForProjectsTextboxTextChanged(string searchText)
        {

            _searchText = searchText;

            TriggerRefresh();
        }

        /// <summary>
        /// With null, the current info and parameters keep their previous values, but the event
        /// still fires, so the Ok/Cancel view model disables Ok.
        /// </summary>
        public void SetSelectedExampleProject(ExampleProjectInfo exampleProjectInfo)
        {
            if (exampleProjectInfo != null)
            {
                UpdateProjectInfoViews(exampleProjectInfo);
            }
            if (SelectedExampleProjectItemChanged != null)
            {
                SelectedExampleProjectItemChanged.Invoke(exampleProjectInfo);
            }
        }

        public void DisplaySearchResults(
            IExampleProjectTemplateSearchResults<ICollection<List<object>>> searchResults)
        {
            // Invoke blocks until the update has run on the window's UI thread at Render priority.
            // This lets the presenter call it from another thread.
            HostForm.Window.Dispatcher.Invoke(DispatcherPriority.Render,
                (Action<IExampleProjectTemplateSearchResults<ICollection<List<object>>>>)
                    DisplaySearchResultsInTreeView,
                searchResults);
        }

        public void ClearSearchResults(IExampleProjectTemplateSearchData<SearchData> searchData)
        {
            // Marshalled the same way as DisplaySearchResults, so visibility changes happen on the
            // UI thread.
            HostForm.Window.Dispatcher.Invoke(DispatcherPriority.Render,
                (Action<IExampleProjectTemplateSearchData<SearchData>>)DisplayAllTreeViewItems,
                searchData);
        }
        #region Private Methods
        private void CancelExampleProject(object sender, EventArgs e)
        {
            // Closing is left to whoever handles Close, which can read DialogResult.
            DialogResult = false;
            CloseHostWin();
        }
        private void CreateExampleProject(object sender, EventArgs e)
        {
            DialogResult = true;
            CloseHostWin();
        }

        IList<string> GetDeviceFamilies()
        {
            var familyDisplayNames = _presenter.GetDeviceFamilyDisplayNames();
            if (_presenter.DeviceFamilyList.Count > 0)
            {
                _selectedDeviceFamily = familyDisplayNames[0];
            }

            return familyDisplayNames;
        }

        IList<string> GetCategoryFilters()
        {
            _selectedCategory = _presenter.CategoryFilterNames[0];
            return _presenter.CategoryFilterNames;
        }

        void UpdateProjectInfoViews(ExampleProjectInfo newexampleProjectInfo)
        {
            UpdateExampleProjectInfo(newexampleProjectInfo);
            UpdateExampleProjectCreationInfo(newexampleProjectInfo);
        }

        void UpdateExampleProjectInfo(ExampleProjectInfo exampleProjectInfo)
        {
            CurrentExampleProjectInfo = exampleProjectInfo;
        }

        private void UpdateExampleProjectCreationInfo(ExampleProjectInfo newexampleProjectInfo)
        {
            // This edits the shared parameters object in place, so the Ok/Cancel view model sees
            // the new values without any reassignment.
            var tempExampleProjectConfig = newexampleProjectInfo
                .ExampleProjectTemplateConfigurationInfo;
            // For a prefix "Blink" with no existing "Blink1" folder or project, this yields
            // "Blink1".
            CurrExampleProjectCreationParams.ProjectName =
                GetDefaultProjectNameForProjectCreation(
                    tempExampleProjectConfig.TemplateMetadata.AutoGeneratedProjectNamePrefix);
            CurrExampleProjectCreationParams.DeviceName = tempExampleProjectConfig
                .TemplateMetadata.Device;
            CurrExampleProjectCreationParams.AsfVersion = tempExampleProjectConfig
                .AsfDistribution.Version.VersionText;
            CurrExampleProjectCreationParams.DistributionId = tempExampleProjectConfig
                .AsfDistribution.ContentId;
            // The solution name is replaced only in Add to Solution mode. In "Create New Solution"
            // mode the user's or default value is kept.
            if (CurrExampleProjectCreationParams.SelectedCreationType == "Add to Solution")
            {
                CurrExampleProjectCreationParams.SolutionName = GetCurrentSolutionName();
            }
            // The project name is editable only when the selected project has no project
            // references.
            CurrExampleProjectCreationParams.IsProjectNameEnabled =
                !(newexampleProjectInfo.ProjectRefs.Count > 0);
        }

        static bool EnableAddToSolution()
        {
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            // A solution that is open but has never been saved has an empty FileName, so Add to
            // Solution stays off.
            if ((null != dte) && (null != dte.Solution)
                && (dte.Solution.IsOpen)
                && !String.IsNullOrEmpty(dte.Solution.FileName))
            {
                return true;
            }
            return false;
        }

        static String GetCurrentSolutionName()
        {
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if ((dte.Solution != null)
                && (dte.Solution.IsOpen)
                && !String.IsNullOrEmpty(dte.Solution.FileName))
            {
                // For example, "C:\Work\Demo.sln" becomes "Demo".
                return System.IO.Path.GetFileNameWithoutExtension(dte.Solution.FileName);
            }
            return String.Empty;
        }

        /// <summary>
        ///     Loop through numbered project names until a project name has been found
        ///     whose folder doesn't exist and which is unique in the current solution.
        /// </summary>
        /// <param name="exampleProjName">
        ///     The project name string in which the number is to be appended.
        /// </param>
        /// <returns>
        ///     The first available Project name string which doesn't already exist
        ///     in the current solution in the form of &lt;Project Name&gt;&lt;Number&gt; where
        ///     Number starts at one and increments by one in each subsequent loop.
        /// </returns>
        private static string GetDefaultProjectNameForProjectCreation(string exampleProjName)
        {
            // The base folder is created if missing, so the existence checks below run against a
            // real directory.
            var projBaseFolder = GetDefaultBaseFolderForProjectCreation();
            if (!System.IO.Directory.Exists(projBaseFolder))
            {
                System.IO.Directory.CreateDirectory(projBaseFolder);
            }
            var projFolderFound = false;
            var numPostFix = 1;
            var returnValue = string.Empty;
            while (projFolderFound == false)
            {
                // For a prefix "Foo", the loop checks the folders "Foo1", "Foo2" and so on. It
                // takes the first one that does not exist under the base folder.
                var defaultProjectName = string.Format("{0}{1}", exampleProjName, numPostFix);
                if (!System.IO.Directory.Exists(System.IO.Path.Combine(projBaseFolder,
                    defaultProjectName)))
                {
                    projFolderFound = true;
                    returnValue = defaultProjectName;

                    // If that name is already a project in the solution, the inner loop recomputes
                    // names from the current counter. For example, with "Foo1" taken it tries
                    // "Foo1" again and then "Foo2" until a name is free. These names are checked
                    // only against the solution, not against folders.
                    while (!IsProjectNameUnique(returnValue))
                    {
                        returnValue = string.Format("{0}{1}", exampleProjName, numPostFix);
                        numPostFix++;
                    }
                    break;
                }
                numPostFix++;
            }
            return returnValue;
        }

        private static bool IsProjectNameUnique(string newProjectName)
        {
            try
            {
                var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
                if ((null != dte) && (null != dte.Solution)
                    && (dte.Solution.Count > 0))
                {
                    foreach (var project in dte.Solution.Projects)
                    {
                        if (project is Project)
                        {
                            var projectName = (project as Project).Name;
                            // The comparison ignores case, so "Foo1" clashes with an existing
                            // "FOO1". Items in Solution.Projects that are not Project instances
                            // are skipped.
                            if (newProjectName.Equals(projectName,
                                StringComparison.InvariantCultureIgnoreCase))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is reported with status code 14000 and rethrown with its original
                // stack.
                var statusServ = Package.GetGlobalService(typeof(Studio.Services.SStatusReportService)) as Studio.Services.IStatusReportService;
                statusServ?.ReportStatus(new Studio.Services.Status(14000, Studio.Services.StatusSeverity.Exception, "Could not check if the project name is unique for the given solution.", ex.InnerException));
                throw;
            }
            return true;
        }

        private static string GetDefaultBaseFolderForProjectCreation()
        {
            // The remembered location is saved by the Ok/Cancel view model after a new-solution
            // creation. It wins over the defaults only when it is non-empty and still exists on
            // disk.
            var projLocation = ExampleProjectSettingsContext.ProjectLocation;
            var defaultProjectCreationPath = string.Empty;
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (null != dte)
            {
                defaultProjectCreationPath =
                    (dte.get_Properties("Environment", "ProjectsAndSolution")
                        .Item("ProjectsLocation")
                        .Value).ToString();
            }
            else
            {
                // Without DTE, the default is a folder named after the product under the user's
                // documents folder.
                defaultProjectCreationPath = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    System.Windows.Forms.Application.ProductName);
            }

            if (string.IsNullOrEmpty(projLocation) || !System.IO.Directory.Exists(projLocation))
            {
                return defaultProjectCreationPath;
            }

            return projLocation;
        }

        #region Close HostWin condition
        private void CloseHostWin()
        {
            if (Close != null)
            {
                Close.Invoke(this, new EventArgs());
            }
        }
        #endregion

        #region DisplaySearchResultsTreeView

        /// <summary>
        ///     Display the items indicated by the search results in the tree view.
        /// </summary>
        /// <param name="results">
        ///     The results of the search on tree view items
        /// </param>
        internal void DisplaySearchResultsInTreeView(IExampleProjectTemplateSearchResults<ICollection<List<object>>> results)
        {
            // Results of any other implementation type are ignored, but the item count is still
            // refreshed below.
            var searchResults = results as ExampleProjectTemplateSearchResults<ICollection<List<object>>>;
            if (searchResults != null)
            {
                // First pass through scan for matches. This expression does not attempt
                // to skip categories with no changes. Any item may have visibility changed.
                if (searchResults.Matches != null)
                {
                    searchResults.Matches.ForEach(matchTreeViewItem =>
                    {
                        var matchedProjectInfo = matchTreeViewItem as ExampleProjectInfo;
                        if (matchedProjectInfo != null)
                        {
                            matchedProjectInfo.IsVisible = true;
                        }
                    });
                }
                if (searchResults.NoMatches != null)
                {
                    searchResults.NoMatches.ForEach(noMatchTreeViewItem =>
                    {
                        var unmatchedProjectInfo = noMatchTreeViewItem as ExampleProjectInfo;
                        if (unmatchedProjectInfo != null)
                        {
                            unmatchedProjectInfo.IsVisible = false;
                        }
                    });
                }
            }

            UpdateTreeItemCount();
        }

        /// <summary>
        ///     Bring all tree view items back into view. This is typically done when
        ///     the filter text is changed to empty, or key is pressed removing one from
        ///     the length(especially one that allows finding no matches).
        /// </summary>
        internal void DisplayAllTreeViewItems(IExampleProjectTemplateSearchData<SearchData> data)
        {
            // Every ExampleProjectInfo listed under any keyword is made visible. Other item types
            // are left as they are.
            var templateSearchData = data as ExampleProjectTemplateSearchData<SearchData>;
            if (templateSearchData != null && templateSearchData.SearchData != null)
            {
                (templateSearchData.SearchData.SearchLookupByKeyword.Values).ForEach(
                    listTreeViewItems => listTreeViewItems.ForEach(treeViewItem =>
                    {
                        var exampleProjectInfo = treeViewItem as ExampleProjectInfo;
                        if (exampleProjectInfo != null)
                        {
                            exampleProjectInfo.IsVisible = true;
                        }
                    }));
            }
            UpdateTreeItemCount();
        }
        #endregion
        private void TriggerRefresh()
        {
            // Reloads whichever tab the current tab view model has selected. A family change swaps
            // that view model first.
            ExTabViewControlViewModel.Refresh(this, new EventArgs());
        }
        private void UpdateTreeItemCount()
        {
            ExTabViewControlViewModel.UpdateCount(this, new EventArgs());
        }
        #endregion
    }
}
