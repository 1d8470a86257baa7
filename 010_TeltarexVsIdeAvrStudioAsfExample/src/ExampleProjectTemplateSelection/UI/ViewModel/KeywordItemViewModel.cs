namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Configuration.Categories;
    using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;
    using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Utils;

    /// <summary>
    /// Keyword tree item
    /// </summary>
    public class KeywordItemViewModel : ViewModelBase<KeywordItemViewModel>
    {
        /// <summary>
        /// The current _ version to examples mapper
        /// </summary>
        private readonly Dictionary<string, List<ExampleProjectInfo>> _versionToExamplesMapper = new Dictionary<string, List<ExampleProjectInfo>>();

        /// <summary>
        /// The keyword count
        /// </summary>
        private int _keywordCount;

        /// <summary>
        /// The categories tree view model
        /// </summary>
        private readonly CategoryOrganizationTreeViewItem _categoryOrganizationTreeViewItem;

        /// <summary>
        /// The project keyword
        /// </summary>
        private readonly ProjectKeyword<ExampleProjectTemplateConfigurationInfo> _projectKeyword;

        /// <summary>
        /// Gets the selected version.
        /// </summary>
        /// <value>The selected version.</value>
        private AsfDistribution _selectedVersion
        {
            get
            {
                // The version is always the parent organization's, so a keyword follows that
                // organization's selection.
                return this._categoryOrganizationTreeViewItem.SelectedVersion;
            }
        }

        /// <summary>
        /// Gets the presenter.
        /// </summary>
        /// <value>The presenter.</value>
        private IExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>> _presenter
        {
            get
            {
                return this._categoryOrganizationTreeViewItem.HostExampleProjectControlViewModel.Presenter;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeywordItemViewModel" /> class.
        /// </summary>
        /// <param name="categoryOrganizationTreeViewItem">The category organization tree view item.</param>
        /// <param name="projectKeyword">The project keyword.</param>
        public KeywordItemViewModel(CategoryOrganizationTreeViewItem categoryOrganizationTreeViewItem, ProjectKeyword<ExampleProjectTemplateConfigurationInfo> projectKeyword)
        {
            // The lookups build up over every version that has been loaded.
            this.SearchLookupByKeyword = new Dictionary<ExampleProjectTemplateConfigurationInfo, IList<object>>();
            this.SearchLookupByFilter = new Dictionary<object, ExampleProjectTemplateCategoryFilter>();
            this._categoryOrganizationTreeViewItem = categoryOrganizationTreeViewItem;
            this._projectKeyword = projectKeyword;
        }

        /// <summary>
        /// Gets the keyword header.
        /// </summary>
        /// <value>The keyword header.</value>
        public string KeywordHeader
        {
            get
            {
                return _projectKeyword.Name;
            }
        }

        /// <summary>
        /// Gets the image keyword.
        /// </summary>
        /// <value>The image keyword.</value>
        public ImageSource ImageKeyword
        {
            get
            {
                return ImageMapper.GetKeywordImage(this._projectKeyword.Name);
            }
        }

        /// <summary>
        /// Gets the example.
        /// </summary>
        /// <value>The example.</value>
        public List<ExampleProjectInfo> Examples
        {
            get
            {
                List<ExampleProjectInfo> examples;
                // Example key: content ID "asf" and version text "3.1" give "asf-3.1".
                var versionKey = string.Format("{0}-{1}", this._selectedVersion.ContentId, this._selectedVersion.VersionText);

                // Examples are built only once per version and cached from then on.
                if (this._versionToExamplesMapper.ContainsKey(versionKey))
                {
                    examples = this._versionToExamplesMapper[versionKey];
                }
                else
                {
                    examples = GetExampleProjectInfo();
                    this._versionToExamplesMapper.Add(versionKey, examples);
                }

                // Counts only the visible examples, so every read updates the displayed count.
                this.KeywordCount = GetVisibleExampleProjectCount(examples);

                return examples;
            }
        }

        /// <summary>
        /// Gets or sets the keyword count
        /// </summary>
        /// <value>The keyword count.</value>
        public int KeywordCount
        {
            get
            {
                return this._keywordCount;
            }

            set
            {
                this._keywordCount = value;
                // Raises the notification for the display text and not for KeywordCount, because
                // the display text is what depends on the count.
                this.NotifyPropertyChanged("KeywordCountDisplayText");
            }
        }

        /// <summary>
        /// Gets the display text
        /// </summary>
        /// <value>The keyword count display text.</value>
        public string KeywordCountDisplayText
        {
            // For example, a count of 4 is shown as "( 4 )".
            get { return string.Format("( {0} )", this.KeywordCount); }
        }

        /// <summary>
        /// Gets the search lookup by keyword.
        /// </summary>
        /// <value>The search lookup by keyword.</value>
        public IDictionary<ExampleProjectTemplateConfigurationInfo, IList<object>> SearchLookupByKeyword { get; private set; }

        /// <summary>
        /// Gets the search lookup by filter.
        /// </summary>
        /// <value>The search lookup by filter.</value>
        public IDictionary<object, ExampleProjectTemplateCategoryFilter> SearchLookupByFilter { get; private set; }

        /// <summary>
        /// Update example project count
        /// </summary>
        public void UpdateCount()
        {
            this.KeywordCount = GetVisibleExampleProjectCount(this.Examples);
        }

        /// <summary>
        /// Gets the example projects under the current category, keyword and filter
        /// </summary>
        /// <returns>
        /// The list of ExampleProjectInfo
        /// </returns>
        private List<ExampleProjectInfo> GetExampleProjectInfo()
        {
            var examples = new List<ExampleProjectInfo>();
            var solutionProjects = new List<ExampleProjectTemplateConfigurationInfo>();

            this.ConstructExampleProject(ref examples, ref solutionProjects);
            // Solution projects are built second, because they resolve their references against
            // the examples already built.
            this.ConstructSolutionExampleProject(solutionProjects, ref examples);

            examples.Sort(CompareProjectNames);

            return examples;
        }

        /// <summary>    
        /// Constructs the example project.
        /// </summary>
        /// <param name="examples">The examples.</param>
        /// <param name="solutionProjects">The solution projects.</param>
        private void ConstructExampleProject(ref List<ExampleProjectInfo> examples, ref List<ExampleProjectTemplateConfigurationInfo> solutionProjects)
        {
            foreach (var keyword in this._projectKeyword.Projects)
            {
                var categoryInfo = keyword.Value;

                // A solution project is deferred until every plain example of this keyword exists.
                if (categoryInfo.TemplateMetadata.IsSolutionProject)
                {
                    solutionProjects.Add(categoryInfo);
                    continue;
                }

                // Stamps the template with the parent's current version before the presenter uses
                // it.
                categoryInfo.AsfDistribution = this._selectedVersion;
                var newExampleProjectInfo = this._presenter.GetExampleProjectInfo(categoryInfo);

                examples.Add(newExampleProjectInfo);
                this.AddToSearchDictionary(categoryInfo, categoryInfo.TemplateMetadata.CategoryFilter, newExampleProjectInfo);
            }
        }

        /// <summary>
        /// Constructs the solution example project.
        /// </summary>
        /// <param name="solutionProjects">The solution projects.</param>
        /// <param name="examples">The examples.</param>
        private void ConstructSolutionExampleProject(IEnumerable<ExampleProjectTemplateConfigurationInfo> solutionProjects, ref List<ExampleProjectInfo> examples)
        {
            foreach (var item in solutionProjects)
            {
                item.AsfDistribution = this._selectedVersion;
                var temp = this._presenter.GetExampleProjectInfo(item);

                foreach (var projectRef in item.TemplateMetadata.ProjectRefs)
                {
                    var exampleProjectInfo = FindExampleProjectInfo(examples, projectRef.Id);

                    // References to projects outside this keyword are not resolved, so they are
                    // skipped.
                    if (exampleProjectInfo != null)
                    {
                        temp.ProjectRefs.Add(new SolutionProjectInfo(exampleProjectInfo));
                    }
                }

                // A solution is listed only when at least one of its references resolved.
                if (temp.ProjectRefs.Count > 0)
                {
                    examples.Add(temp);
                    this.AddToSearchDictionary(item, item.TemplateMetadata.CategoryFilter, temp);
                }
            }
        }

        /// <summary>
        /// Finds the example project information.
        /// </summary>
        /// <param name="exampleProjectInfos">The example project information s.</param>
        /// <param name="exampleProjectId">The example project id.</param>
        /// <returns>ExampleProjectInfo.</returns>
        private static ExampleProjectInfo FindExampleProjectInfo(IEnumerable<ExampleProjectInfo> exampleProjectInfos, string exampleProjectId)
        {
            // Null when no example has the ID.
            return exampleProjectInfos.FirstOrDefault(example => example.ExampleProjectTemplateConfigurationInfo.Id == exampleProjectId);
        }

        /// <summary>
        /// Adds to search dictionary.
        /// </summary>
        /// <param name="exampleProjectTemplateConfigurationInfo">The example project template configuration information.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="treeViewItem">The tree view item.</param>
        private void AddToSearchDictionary(ExampleProjectTemplateConfigurationInfo exampleProjectTemplateConfigurationInfo, ExampleProjectTemplateCategoryFilter filter, ExampleProjectInfo treeViewItem)
        {
            if (!this.SearchLookupByKeyword.ContainsKey(exampleProjectTemplateConfigurationInfo))
            {
                this.SearchLookupByKeyword[exampleProjectTemplateConfigurationInfo] = new List<object>();
            }

            this.SearchLookupByKeyword[exampleProjectTemplateConfigurationInfo].Add(treeViewItem);
            this.SearchLookupByFilter[treeViewItem] = filter;
        }

        /// <summary>
        /// Compares the project names.
        /// </summary>
        /// <param name="x">The ExampleProjectInfo x.</param>
        /// <param name="y">The ExampleProjectInfo y.</param>
        /// <returns>System.Int32.</returns>
        private static int CompareProjectNames(ExampleProjectInfo x, ExampleProjectInfo y)
        {
            return string.Compare(x.ProjectName, y.ProjectName, true);
        }

        /// <summary>
        /// Gets the visible example project count.
        /// </summary>
        /// <param name="exampleProjectInfos">The example project infos.</param>
        /// <returns>System.Int32.</returns>
        private static int GetVisibleExampleProjectCount(IEnumerable<ExampleProjectInfo> exampleProjectInfos)
        {
            // Counts only examples that are currently visible.
            return exampleProjectInfos.Count(example => example.IsVisible);
        }
    }
}
