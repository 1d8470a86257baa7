namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    using System.Collections.Generic;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;

    /// <summary>
    /// Categories level tree
    /// </summary>
    public class CategoriesTreeViewModel : ExampleProjectTreeViewModelBase
    {
        /// <summary>
        /// The caterogy
        /// </summary>
        private readonly string _category;

        /// <summary>
        /// Gets or sets the organizations.
        /// </summary>
        /// <value>The organizations.</value>
        public List<CategoryOrganizationTreeViewItem> Organizations { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoriesTreeViewModel" /> class.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="hostExampleProjectControlViewModel">The host example project control view model.</param>
        public CategoriesTreeViewModel(string category, ExampleProjectSelectionViewModel hostExampleProjectControlViewModel) : base(hostExampleProjectControlViewModel)
        {
            // The category has to be stored before the organizations are built, because each one
            // filters by it.
            this._category = category;
            this.Organizations = new List<CategoryOrganizationTreeViewItem>();

            // Builds one item per content ID straight away, each restricted to this tree's
            // category.
            this.ConstructAllProjectTreeDataStructure();
        }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        public override void Reload()
        {
            // Unlike the all-projects tree, each organization runs its search over its own
            // keywords here.
            this.FilterBySearchCriteria();
        }

        /// <summary>
        /// Update example project count
        /// </summary>
        public override void UpdateCount()
        {
            // Every organization adds up its keyword counts again.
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
            foreach (var currentAsContentId in AsfDistributionManager.Instance.GetContentIds())
            {
                var categoryGroup = new CategoryOrganizationTreeViewItem(this._category, currentAsContentId, this.HostExampleProjectControlViewModel);
                this.Organizations.Add(categoryGroup);
            }
        }

        /// <summary>
        /// Filters the by search criteria.
        /// </summary>
        private void FilterBySearchCriteria()
        {
            foreach (var organization in this.Organizations)
            {
                // Reading Keywords inside FilterBySearch may load the templates for the selected
                // version.
                organization.FilterBySearch();
            }
        }
    }
}
