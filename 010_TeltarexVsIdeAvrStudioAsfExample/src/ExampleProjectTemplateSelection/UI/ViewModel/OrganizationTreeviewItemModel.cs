/*
 * Abstract base for organization nodes in the example project tree, each tied to one content id.
 * On construction it fetches that content's distributions from AsfDistributionManager and exposes
 * them in reverse order as Versions. Subclasses choose the SelectedVersion, and its Org and Author
 * make up the header text. The class also keeps a project count for display. Like the tree view
 * model base, it runs searches through the host's presenter using the host's search text and
 * selected category.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Utils;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Automation;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    public abstract class OrganizationTreeViewItemModel : ViewModelBase<OrganizationTreeViewItemModel>
    {
        private readonly string _contentId;
        public ExampleProjectSelectionViewModel HostExampleProjectControlViewModel;

        protected OrganizationTreeViewItemModel(string contentId, ExampleProjectSelectionViewModel hostExampleProjectControlViewModel)
        {
            _contentId = contentId;
            HostExampleProjectControlViewModel = hostExampleProjectControlViewModel;
            // Reverse is lazy, so the reversed order is produced each time Versions is enumerated,
            // from the sequence that GetDistributions returned.
            Versions = AsfDistributionManager.Instance.GetDistributions(_contentId).Reverse();
        }

        /// <summary>
        /// Backing value for OrgCount. It starts at 0, so the display text reads '( 0 )' until a
        /// count is set.
        /// </summary>
        private int _orgCount;

        public IEnumerable<AsfDistribution> Versions { get; protected set; }

        public IExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>> _presenter
        {
            get
            {
                return HostExampleProjectControlViewModel.Presenter;
            }
        }

        public abstract AsfDistribution SelectedVersion { get; set; }

        public string OrgHeader
        {
            // Reads SelectedVersion on each get. For example, Org 'A' and Author 'B' give 'A - B'.
            get { return string.Format("{0} - {1}", SelectedVersion.Org, SelectedVersion.Author); }
        }

        public ImageSource ImageProject
        {
            get
            {
                return ImageMapper.ImageProject;
            }
        }

        public int OrgCount
        {
            get
            {
                return _orgCount;
            }
            set
            {
               _orgCount = value;
               // Only OrgCountDisplayText raises a change notification; a binding on OrgCount
               // itself is not notified.
               NotifyPropertyChanged("OrgCountDisplayText");
            }
        }
        
        public string OrgCountDisplayText
        {
            get
            {
                // A count of 12 gives '( 12 )'.
                return string.Format("( {0} )", OrgCount); 
            }
        }

        internal ExampleProjectTemplateCategoryFilter GetSelectedCategoryFilter()
        {
            // Uses the same rules as the tree base: a null or unrecognised category falls back to
            // All, and matching ignores case.
            ExampleProjectTemplateCategoryFilter CategoryFilter = ExampleProjectTemplateCategoryFilter.All;
            if (HostExampleProjectControlViewModel.SelectedCategory != null)
            {
                ExampleProjectTemplateCategoryFilter selectedCategory;
                if (System.Enum.TryParse<ExampleProjectTemplateCategoryFilter>(HostExampleProjectControlViewModel.SelectedCategory, true, out selectedCategory))
                {
                    CategoryFilter = selectedCategory;
                }
            }
            return CategoryFilter;
        }

        public abstract void UpdateCount();

        internal void ExecuteSearch(IDictionary<ExampleProjectTemplateConfigurationInfo, IList<object>> searchLookupByKeyword, IDictionary<object, ExampleProjectTemplateCategoryFilter> searchLookUpFilter)
        {
            string searchText = HostExampleProjectControlViewModel.SearchText;
            ExampleProjectTemplateCategoryFilter categoryFilter = GetSelectedCategoryFilter();
            ExampleProjectTemplateSearchData<SearchData> searchData = new ExampleProjectTemplateSearchData<SearchData>(new SearchData(searchLookupByKeyword, searchLookUpFilter));
            var searcher = new ExampleProjectTemplateSearcher<SearchData, ICollection<List<object>>>();
            
            // Calls the host's presenter directly, the same one that _presenter returns.
            HostExampleProjectControlViewModel.Presenter.PerformSearch(searchText, categoryFilter, searchData, searcher);
        }
    }
}
