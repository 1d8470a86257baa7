namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    using System.Collections.Generic;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;

    /// <summary>
    /// All projects organization level tree
    /// </summary>
    public class AllProjectsTreeViewModel : ExampleProjectTreeViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllProjectsTreeViewModel"/> class.
        /// </summary>
        /// <param name="hostExampleProjectControlViewModel">VM of the host user control</param>
        public AllProjectsTreeViewModel(ExampleProjectSelectionViewModel hostExampleProjectControlViewModel)
            : base(hostExampleProjectControlViewModel)
        {
            // The list is created before the tree is built, because construction adds one
            // organization per content ID into it.
            this.Organizations = new List<AllProjectOrganizationTreeViewItem>();

            // Builds the organizations eagerly, so the tree reflects the content IDs known when
            // this view model is created.
            this.ConstructAllProjectTreeDataStructure();
        }

        /// <summary>
        /// Gets or sets the organizations.
        /// </summary>
        /// <value>The organizations.</value>
        public List<AllProjectOrganizationTreeViewItem> Organizations { get; set; }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        public override void Reload()
        {
            // Reload only reruns the search over the cached lookups; it does not rebuild the
            // organizations.
            this.FilterBySearchCriteria();
        }

        /// <summary>
        /// Update example project count
        /// </summary>
        public override void UpdateCount()
        {
            // Each organization recomputes its own count from its visible examples.
            foreach (var item in Organizations)
            {
                item.UpdateCount();
            }
        }

        /// <summary>
        /// Constructs all project tree data structure.
        /// </summary>
        private void ConstructAllProjectTreeDataStructure()
        {
            // One organization per content ID, in the order the distribution manager returns them.
            foreach (var currentAsContentId in AsfDistributionManager.Instance.GetContentIds())
            {
                var allProject = new AllProjectOrganizationTreeViewItem(currentAsContentId, this.HostExampleProjectControlViewModel);
                this.Organizations.Add(allProject);
            }
        }

        /// <summary>
        /// Filters the by search criteria.
        /// </summary>
        private void FilterBySearchCriteria()
        {
            // Merges every organization's lookups so that a single search covers the whole flat
            // list.
            var allSearchLookupByKeyword = new Dictionary<ExampleProjectTemplateConfigurationInfo, IList<object>>();
            var allSearchLookupByFilter = new Dictionary<object, ExampleProjectTemplateCategoryFilter>();

            foreach (var organization in this.Organizations)
            {
                // Reading Examples fills the organization's search lookups and its cache for the
                // selected version if that has not happened yet, so it has to come before the
                // lookups are copied.
                var allProjectBefore = organization.Examples;

                foreach (var pair in organization.SearchLookupByKeyword)
                {
                    // Dictionary.Add throws on a duplicate key, so the same template configuration
                    // must not appear under two organizations.
                    allSearchLookupByKeyword.Add(pair.Key, pair.Value);
                }

                foreach (var pair in organization.SearchLookupByFilter)
                {
                    // Keys here are the example view models, which each belong to one
                    // organization, so they are expected to be unique.
                    allSearchLookupByFilter.Add(pair.Key, pair.Value);
                }
            }

            this.ExecuteSearch(allSearchLookupByKeyword, allSearchLookupByFilter);
        }
    }
}
