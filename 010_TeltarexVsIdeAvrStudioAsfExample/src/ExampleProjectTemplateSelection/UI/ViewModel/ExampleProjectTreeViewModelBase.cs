/*
 * Base view model for the example project tree views, linking each tree to the host selection view
 * model. The SelectedItemChanged command, bound from the view, passes its
 * DependencyPropertyEventArgs on as the SelectedTreeViewItemChanged event.
 * ExampleProjectTabItemModel subscribes to that event and turns it into the host's selected
 * project. Subclasses supply Reload and UpdateCount. ExecuteSearch runs a search through the
 * host's presenter using the host's current search text and category.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using Teltarex.VsIde.AvrStudio.Asf.Common.EventArg;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Utils;
using Teltarex.VsIde.AvrStudio.Utils.Command;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    /// <summary>
    /// The base class for tree view view models.
    /// </summary>
    public abstract class ExampleProjectTreeViewModelBase : ViewModelBase<ExampleProjectTreeViewModelBase>
    {
        /// <summary>
        /// The search text, selected category and presenter are read from the host on each call, so
        /// every search uses the host's state at that moment.
        /// </summary>
        internal readonly ExampleProjectSelectionViewModel HostExampleProjectControlViewModel;
        public event EventHandler SelectedTreeViewItemChanged;

        /// <summary>
        /// The presenter is not cached: each access goes to the host and returns whatever presenter
        /// the host holds at that time.
        /// </summary>
        internal IExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>> Presenter
        {
            get
            {
                return HostExampleProjectControlViewModel.Presenter;
            }
        }

        /// <summary>
        /// see <see cref="ExampleProjectTabItemModel.CurrExampleProjectTreeViewModel"/>
        /// </summary>
        /// <remarks>
        /// This is where the binding takes place
        /// </remarks>
        public object SelectedItem { get; set; }

        /// <summary>
        /// see <see cref="AllExampleProjectTabViewItemModel.CurrExampleProjectTreeViewModel"/>
        /// </summary>
        /// <remarks>
        /// This is where the binding takes place
        /// </remarks>
        public ICommand SelectedItemChanged { get; set; }

        /// <summary>
        /// Constructor; initializes the view model components.
        /// </summary>
        protected ExampleProjectTreeViewModelBase(ExampleProjectSelectionViewModel hostExampleProjectControlViewModel)
        {
            HostExampleProjectControlViewModel = hostExampleProjectControlViewModel;
            
            SelectedItem = new Object(); // Dummy initialization to avoid binding errors if no data show up in template
            // The view binds to this command, and its parameter reaches OnSelectedItemChanged as
            // DependencyPropertyEventArgs.
            SelectedItemChanged = new RelayCommand<DependencyPropertyEventArgs>(OnSelectedItemChanged);
        }

        public abstract void Reload();

        public abstract void UpdateCount();

        internal ExampleProjectTemplateCategoryFilter GetSelectedCategoryFilter()
        {
            // Defaults to All when the host has no category or the category text matches no filter
            // name. Parsing ignores case, so a lowercase member name maps to the same filter. As
            // with any Enum.TryParse, numeric text also parses, even to a value the enum does not
            // define.
            ExampleProjectTemplateCategoryFilter CategoryFilter = ExampleProjectTemplateCategoryFilter.All;
            if (HostExampleProjectControlViewModel.SelectedCategory != null)
            {
                ExampleProjectTemplateCategoryFilter selectedCategory;
                if (Enum.TryParse<ExampleProjectTemplateCategoryFilter>(HostExampleProjectControlViewModel.SelectedCategory, true, out selectedCategory))
                {
                    CategoryFilter = selectedCategory;
                }
            }
            return CategoryFilter;
        }

        internal void ExecuteSearch(IDictionary<ExampleProjectTemplateConfigurationInfo, IList<object>> searchLookupByKeyword, IDictionary<object, ExampleProjectTemplateCategoryFilter> searchLookUpFilter)
        {
            string searchText = HostExampleProjectControlViewModel.SearchText;
            ExampleProjectTemplateCategoryFilter categoryFilter = GetSelectedCategoryFilter();
            // Both lookups are wrapped anew on each call: the first maps each configuration to
            // items by keyword, and the second maps each item to its category filter.
            ExampleProjectTemplateSearchData<SearchData> searchData = new ExampleProjectTemplateSearchData<SearchData>(new SearchData(searchLookupByKeyword,searchLookUpFilter));
            // A new searcher is created for each search, so no searcher state carries over between
            // calls.
            var searcher = new ExampleProjectTemplateSearcher<SearchData, ICollection<List<object>>>();
            
            Presenter.PerformSearch(searchText, categoryFilter, searchData, searcher);
        }

        private void OnSelectedItemChanged(DependencyPropertyEventArgs eventArgs)
        {
            // With no subscriber the selection change is dropped. ExampleProjectTabItemModel
            // subscribes in its constructor.
            if (SelectedTreeViewItemChanged != null)
            {
                SelectedTreeViewItemChanged(this, eventArgs);
            }
        }
    }
}
