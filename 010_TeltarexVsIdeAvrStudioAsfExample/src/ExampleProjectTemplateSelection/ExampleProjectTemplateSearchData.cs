/*
 * Wraps the data a search runs over in a generic holder, and defines the concrete data shape the
 * searcher reads: one lookup from template configuration to its displayed items, and one from each
 * item to its category flags.
 */
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;
using Teltarex.VsIde.AvrStudio.Utils;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    public class ExampleProjectTemplateSearchData<TData> : IExampleProjectTemplateSearchData<TData>
    {
        public ExampleProjectTemplateSearchData(TData searchData)
        {
            SearchData = searchData;
        }

        public TData SearchData { get; }
    }

    /// <summary>
    /// The only TData shape ExampleProjectTemplateSearcher reads; any other payload gives empty
    /// results.
    /// </summary>
    public class SearchData
    {
        public SearchData(IDictionary<ExampleProjectTemplateConfigurationInfo, IList<object>> lookupByKeyword,
            IDictionary<object, ExampleProjectTemplateCategoryFilter> lookupByFilter)
        {
            SearchLookupByKeyword = lookupByKeyword;
            SearchLookupByFilter = lookupByFilter;
        }
        /// <summary>
        /// Each configuration is matched against the search text, and all items listed under it go
        /// to the same side of the result unless the category filter then rejects some of them.
        /// </summary>
        public IDictionary<ExampleProjectTemplateConfigurationInfo, IList<object>> SearchLookupByKeyword { get; }
        /// <summary>
        /// Keys are the same item objects held in the keyword lists; an item missing here never
        /// passes a category filter other than All.
        /// </summary>
        public IDictionary<object, ExampleProjectTemplateCategoryFilter> SearchLookupByFilter { get; }
    }
}
