namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;

    /// <summary>
    /// Tree item for AllProject
    /// </summary>
    public sealed class AllProjectOrganizationTreeViewItem : OrganizationTreeViewItemModel
    {
        /// <summary>
        /// The user control view model
        /// </summary>
        private ExampleProjectSelectionViewModel _hostExampleProjectControlViewModel;

        /// <summary>
        /// Backing variable for selected version
        /// </summary>
        private AsfDistribution _selectedVersion;

        /// <summary>
        /// Maps versions and examples
        /// </summary>
        private readonly Dictionary<string, List<ExampleProjectInfo>> _versionToExamplesMapper = new Dictionary<string, List<ExampleProjectInfo>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AllProjectOrganizationTreeViewItem" /> class.
        /// </summary>
        /// <param name="contentId">the content ID of the ASF</param>
        /// <param name="hostExampleProjectControlViewModel">VM of the host user control</param>
        public AllProjectOrganizationTreeViewItem(string contentId, ExampleProjectSelectionViewModel hostExampleProjectControlViewModel) :
            base(contentId, hostExampleProjectControlViewModel)
        {
            // Both lookups are created here and only added to later; they accumulate entries
            // across every version loaded, not just the selected one.
            this.SearchLookupByKeyword = new Dictionary<ExampleProjectTemplateConfigurationInfo, IList<object>>();
            this.SearchLookupByFilter = new Dictionary<object, ExampleProjectTemplateCategoryFilter>();
            this._hostExampleProjectControlViewModel = hostExampleProjectControlViewModel;
            // Versions must hold at least one distribution, otherwise First throws and the item
            // cannot be constructed.
            this._selectedVersion = Versions.First();
        }

        /// <summary>
        /// Gets the examples.
        /// </summary>
        /// <value>The examples.</value>
        public List<ExampleProjectInfo> Examples
        {
            get
            {
                List<ExampleProjectInfo> examples;
                // The cache key joins content ID and version text, for example "asf-3.1" for
                // content ID "asf" and version text "3.1".
                var versionKey = string.Format("{0}-{1}", this.SelectedVersion.ContentId, this.SelectedVersion.VersionText);

                // Templates are loaded only once per version; the device family filter in use on
                // that first load is kept for later reads.
                if (this._versionToExamplesMapper.ContainsKey(versionKey))
                {
                    examples = this._versionToExamplesMapper[versionKey];
                }
                else
                {
                    examples = this.GetExampleProjectInfo();
                    this._versionToExamplesMapper.Add(versionKey, examples);
                }

                // Sets the count to every cached example, not only the visible ones; UpdateCount
                // narrows it to the visible ones.
                this.OrgCount = examples.Count;

                return examples;
            }
        }

        /// <summary>
        /// Gets or sets the selected version
        /// </summary>
        public override AsfDistribution SelectedVersion
        {
            get
            {
                return this._selectedVersion;
            }

            set
            {
                // Selecting the same version again does nothing, which avoids a redundant reload
                // and search.
                if (this._selectedVersion == value)
                {
                    return;
                }

                this._selectedVersion = value;
                // The Examples notification comes first, so the binding reads Examples and builds
                // the new version's lookups before the search runs.
                this.NotifyPropertyChanged("Examples");
                this.ExecuteSearch(this.SearchLookupByKeyword, this.SearchLookupByFilter);
            }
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
        public override void UpdateCount()
        {
            // Reading Examples may load and cache the selected version the first time it is
            // accessed.
            this.OrgCount = this.Examples.Count(exProjInfo => exProjInfo.IsVisible);
        }

        /// <summary>
        /// Gets the example project information.
        /// </summary>
        /// <returns>ExampleProjectInfo.</returns>
        private List<ExampleProjectInfo> GetExampleProjectInfo()
        {
            List<ExampleProjectInfo> examples = new List<ExampleProjectInfo>();
            List<ExampleProjectTemplateConfigurationInfo> solutionProjects = new List<ExampleProjectTemplateConfigurationInfo>();

            // Loads with the device family filter active now, and the result is cached under the
            // version key only.
            var exampleTemplates = this._presenter.LoadExampleProjectTemplates(this.SelectedVersion.ContentId, this.SelectedVersion.Version.VersionText, this._hostExampleProjectControlViewModel.SelectedDeviceFamilyFilterText);
            ConstructExampleProject(exampleTemplates, ref examples, ref solutionProjects);
            // Solution projects are resolved after all plain examples exist, because they point to
            // those examples by ID.
            ConstructSolutionExampleProject(solutionProjects, ref examples);

            // Sort
            examples.Sort(CompareProjectNames);

            // New category tabs are added to the host as a side effect of loading a version.
            this.UpdateCategories(exampleTemplates);

            return examples;
        }

        /// <summary>
        /// Constructs the example project.
        /// </summary>
        /// <param name="exampleTemplates">The example templates.</param>
        /// <param name="examples">The examples.</param>
        /// <param name="solutionProjects">The solution projects.</param>
        private void ConstructExampleProject(ExampleProjectTemplates exampleTemplates, ref List<ExampleProjectInfo> examples, ref List<ExampleProjectTemplateConfigurationInfo> solutionProjects)
        {
            foreach (var item in exampleTemplates.AllExampleProjectTemplatesForDeviceFamily)
            {
                var templateInfo = item.Value;

                // A solution project is deferred because the projects it references might not have
                // been built yet.
                if (templateInfo.TemplateMetadata.IsSolutionProject)
                {
                    // Solution projects will be added last
                    solutionProjects.Add(templateInfo);
                    continue;
                }

                // Stamps the template with the selected distribution before the presenter builds
                // its view model from it.
                templateInfo.AsfDistribution = this.SelectedVersion;
                var temp = this._presenter.GetExampleProjectInfo(templateInfo);

                examples.Add(temp);
                this.AddToSearchDictionary(templateInfo, templateInfo.TemplateMetadata.CategoryFilter, temp);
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
                item.AsfDistribution = this.SelectedVersion;
                var temp = this._presenter.GetExampleProjectInfo(item);

                foreach (var projectRef in item.TemplateMetadata.ProjectRefs)
                {
                    var exampleProjectInfo = FindExampleProjectInfo(examples, projectRef.Id);

                    // References whose IDs match no loaded example are skipped.
                    if (exampleProjectInfo != null)
                    {
                        temp.ProjectRefs.Add(new SolutionProjectInfo(exampleProjectInfo));
                    }
                }

                // A solution with no resolved references is dropped and cannot be searched.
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
            // Returns the first match by ID, or null if none is found.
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
                // Adds the list on first use, so one template can map to several items.
                this.SearchLookupByKeyword[exampleProjectTemplateConfigurationInfo] = new List<object>();
            }

            this.SearchLookupByKeyword[exampleProjectTemplateConfigurationInfo].Add(treeViewItem);
            this.SearchLookupByFilter[treeViewItem] = filter;
        }

        /// <summary>
        /// Updates the categories.
        /// </summary>
        /// <param name="exampleTemplates">The example templates.</param>
        private void UpdateCategories(ExampleProjectTemplates exampleTemplates)
        {
            var list = new List<ExampleProjectTemplates> { exampleTemplates };
            var uniqueCategoryList = this.GetUniqueCategoryList(list);

            // Only categories that have no tab with the same header are added, so a tab never
            // appears twice.
            var uniqueNewCategories = uniqueCategoryList.Where(uniqueCategory => !this._hostExampleProjectControlViewModel.ExTabViewControlViewModel.Tabs.Any(item => item.Header == uniqueCategory));

            var newCategories = uniqueNewCategories.Select(uniqueCategory => new CategoriesExampleProjectTabViewItemModel(uniqueCategory, this._hostExampleProjectControlViewModel) { Header = uniqueCategory });

            foreach (var item in newCategories)
            {
                this._hostExampleProjectControlViewModel.ExTabViewControlViewModel.Tabs.Add(item);
            }
        }

        /// <summary>
        /// Gets the unique category list.
        /// </summary>
        /// <param name="exampleProjectTemplates">The example project templates.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        private IEnumerable<string> GetUniqueCategoryList(IEnumerable<ExampleProjectTemplates> exampleProjectTemplates)
        {
            var uniqueCategories = new List<string>();

            foreach (var template in exampleProjectTemplates)
            {
                foreach (var category in template.AllCategories.Categories)
                {
                    // Keeps the order of first appearance; the Contains check is a linear scan on
                    // each insert.
                    if (!uniqueCategories.Contains(category.Key))
                    {
                        uniqueCategories.Add(category.Key);
                    }
                }
            }

            return uniqueCategories;
        }

        /// <summary>
        /// Compares the project names.
        /// </summary>
        /// <param name="x">The ExampleProjectInfo x.</param>
        /// <param name="y">The ExampleProjectInfo y.</param>
        /// <returns>System.Int32.</returns>
        private static int CompareProjectNames(ExampleProjectInfo x, ExampleProjectInfo y)
        {
            // Case-insensitive name order; names that compare equal may end up in any order,
            // because List.Sort is not stable.
            return string.Compare(x.ProjectName, y.ProjectName, true);
        }
    }
}
