namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Configuration.Categories;

    /// <summary>
    /// Tree item for Categories
    /// </summary>
    public sealed class CategoryOrganizationTreeViewItem : OrganizationTreeViewItemModel
    {
        /// <summary>
        /// The category
        /// </summary>
        private readonly string _category;

        /// <summary>
        /// The keywords
        /// </summary>
        private ObservableCollection<KeywordItemViewModel> _keywords;

        /// <summary>
        /// The contents vs keywords look up
        /// </summary>
        private Dictionary<string, ObservableCollection<KeywordItemViewModel>> _contentsVsKeywordsLookUp = new Dictionary<string, ObservableCollection<KeywordItemViewModel>>();
        /// <summary>
        /// Backing variable for selected version
        /// </summary>
        private AsfDistribution _selectedVersion;

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryOrganizationTreeViewItem"/> class.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="contentId">The content id.</param>
        /// <param name="hostExampleProjectControlViewModel">The host example project control view model.</param>
        public CategoryOrganizationTreeViewItem(string category, string contentId, ExampleProjectSelectionViewModel hostExampleProjectControlViewModel) : base(contentId, hostExampleProjectControlViewModel)
        {
            this._category = category;
            // Versions must not be empty, otherwise First throws.
            this._selectedVersion = Versions.First();
        }

        /// <summary>
        /// Gets the keywords.
        /// </summary>
        /// <value>The keywords.</value>
        public ObservableCollection<KeywordItemViewModel> Keywords
        {
            get
            {
                // A new collection is created on every read; when the version is already cached it
                // is thrown away in favour of the cached one.
                this._keywords = new ObservableCollection<KeywordItemViewModel>();
                // Same key form as the examples cache, for example "asf-3.1".
                var contentVersion = string.Format("{0}-{1}", this._selectedVersion.ContentId, this._selectedVersion.VersionText);

                if (this._contentsVsKeywordsLookUp.ContainsKey(contentVersion))
                {
                    this._keywords = this._contentsVsKeywordsLookUp[contentVersion];
                    // Reuses the cached counts, which may be the visible counts after an earlier
                    // UpdateCount.
                    this.OrgCount = this._keywords.Sum(keywordItemViewModel => keywordItemViewModel.KeywordCount);
                }
                else
                {
                    int organizationCount = 0;

                    var exampleProjectTemplates = this.HostExampleProjectControlViewModel.Presenter.LoadExampleProjectTemplates(this.SelectedVersion.ContentId, this.SelectedVersion.Version.VersionText, this.HostExampleProjectControlViewModel.SelectedDeviceFamilyFilterText);

                    foreach (var keywordItem in this.GetProjectKeywordList(exampleProjectTemplates))
                    {
                        var keywordVM = new KeywordItemViewModel(this, keywordItem);
                        // Reading Examples fills this keyword's lookups and sets KeywordCount
                        // before that count is added up.
                        var examples = keywordVM.Examples;
                        organizationCount += keywordVM.KeywordCount;
                        this._keywords.Add(keywordVM);
                    }

                    this._contentsVsKeywordsLookUp.Add(contentVersion, this._keywords);
                    this.OrgCount = organizationCount;
                }

                return this._keywords;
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
                // Choosing the same version again does not reload or search again.
                if (this._selectedVersion == value)
                {
                    return;
                }

                this._selectedVersion = value;
                // The notification comes before the search, so the new version's keywords and
                // lookups exist by the time the search runs.
                this.NotifyPropertyChanged("Keywords");
                this.FilterBySearch();
            }
        }


        /// <summary>
        /// Update example project count
        /// </summary>
        public override void UpdateCount()
        {
            int organizationCount = 0;

            // Every keyword recounts its visible examples, and the total becomes the organization
            // count.
            foreach (var keyword in this.Keywords)
            {
                keyword.UpdateCount();
                organizationCount += keyword.KeywordCount;
            }

            this.OrgCount = organizationCount;
        }

        /// <summary>
        /// Filters the by search.
        /// </summary>
        internal void FilterBySearch()
        {
            foreach (var keyword in this.Keywords)
            {
                // Runs one search for each keyword using that keyword's own lookups.
                this.ExecuteSearch(keyword.SearchLookupByKeyword, keyword.SearchLookupByFilter);
            }
        }

        /// <summary>
        /// Retrieves all example projects which fall under the category
        /// </summary>
        /// <param name="exampleProjectTemplates">The example project templates.</param>
        /// <returns>Tree items for all example projects under the category</returns>
        private IEnumerable<ProjectKeyword<ExampleProjectTemplateConfigurationInfo>> GetProjectKeywordList(ExampleProjectTemplates exampleProjectTemplates)
        {
            var keywordItems = new List<ProjectKeyword<ExampleProjectTemplateConfigurationInfo>>();

            foreach (var category in exampleProjectTemplates.AllCategories.Categories)
            {
                // Only the first category whose key matches is used; if none matches, the result
                // is empty.
                if (category.Key == this._category)
                {
                    var projectKeywordList = category.Value.ProjectKeywords.Values;
                    keywordItems.AddRange(projectKeywordList.ToList());
                    // Keywords are sorted case-insensitively by name.
                    keywordItems.Sort(CompareProjectKeywordNames);
                    break;
                }
            }

            return keywordItems;
        }

        /// <summary>
        /// Compares the project keyword names.
        /// </summary>
        /// <param name="x">The ProjectKeyword x.</param>
        /// <param name="y">The ProjectKeyword y.</param>
        /// <returns>System.Int32.</returns>
        private static int CompareProjectKeywordNames(ProjectKeyword<ExampleProjectTemplateConfigurationInfo> x, ProjectKeyword<ExampleProjectTemplateConfigurationInfo> y)
        {
            return string.Compare(x.Name, y.Name, true);
        }
    }
}
