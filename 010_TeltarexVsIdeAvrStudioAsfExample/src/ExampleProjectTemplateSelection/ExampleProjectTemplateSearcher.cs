/*
 * Splits the displayed items of example-project templates into matches and non-matches for a
 * search text and a category filter. Both public Search overloads go through SearchHelper, which
 * walks each configuration in SearchData.SearchLookupByKeyword and builds the strings to test: the
 * value of one named property read by reflection, or the project name and Id when no property is
 * named. A configuration matches when any of its strings contains the search text, ignoring case.
 * The items of a matching configuration still have to carry every flag of the category filter,
 * taken from SearchLookupByFilter; the items of a non-matching configuration all go straight to
 * the non-matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;
using Teltarex.VsIde.AvrStudio.Utils;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    public class ExampleProjectTemplateSearcher<TData, TResult> :
        IExampleProjectTemplateSearcher<TData, TResult>
        where TResult : ICollection<List<object>>
    {
        public IExampleProjectTemplateSearchResults<TResult> Search(string searchField, ExampleProjectTemplateCategoryFilter categoryFilter,
            IExampleProjectTemplateSearchData<TData> exampleProjectSearchData)
        {
            return SearchHelper(searchField, categoryFilter, exampleProjectSearchData);
        }

        /// <summary>
        /// Returns the ToString of the first public property whose name equals propertyName
        /// exactly, case included, or an empty string if the sender isn't a configuration info or
        /// has no such property.
        /// </summary>
        private string GetSearchProperty(string propertyName, object sender)
        {
            if (!(sender is ExampleProjectTemplateConfigurationInfo)) return string.Empty;
            var propertyInfos = sender.GetType().GetProperties();
            foreach (var property in propertyInfos)
            {
                if (propertyName == property.Name)
                {
                    return property.GetValue(sender, null).ToString();
                }
            }
            return string.Empty;
        }

        public IExampleProjectTemplateSearchResults<TResult> Search(string searchField, ExampleProjectTemplateCategoryFilter categoryFilter,
            IExampleProjectTemplateSearchData<TData> exampleProjectSearchData, string propertyName)
        {
            return SearchHelper(searchField, categoryFilter, exampleProjectSearchData, propertyName);
        }

        private ExampleProjectTemplateSearchResults<TResult> SearchHelper(string searchField,
            ExampleProjectTemplateCategoryFilter categoryFilter, IExampleProjectTemplateSearchData<TData> exampleProjectSearchData, string propertyName = "")
        {
            var searchResults = new ExampleProjectTemplateSearchResults<TResult>();
            // Any TData other than SearchData makes this null, and the search returns empty
            // Matches and NoMatches.
            var searchData = exampleProjectSearchData.SearchData as SearchData;

            if (searchData != null)
            {
                foreach (var exampleProjectPiecesByKeyword in searchData.SearchLookupByKeyword)
                {
                    IList<string> propertyValues = new List<string>();
                    // The overload without a property name passes the default empty string, so it
                    // tests both ProjectName and Id.
                    if (propertyName != string.Empty)
                    {
                        var propertyValue = GetSearchProperty(propertyName, exampleProjectPiecesByKeyword.Key);
                        propertyValues.Add(propertyValue);
                    }
                    else
                    {
                        propertyValues.Add(exampleProjectPiecesByKeyword.Key.TemplateMetadata.ProjectName);
                        propertyValues.Add(exampleProjectPiecesByKeyword.Key.Id);
                    }

                    if (PropertyValueMatched(propertyValues, searchField))
                    {
                        exampleProjectPiecesByKeyword.Value.ForEach(treeViewItem => CheckIfProjectMatchesSearchCriteria(searchResults, treeViewItem, categoryFilter, searchData.SearchLookupByFilter));
                    }
                    else
                    {
                        exampleProjectPiecesByKeyword.Value.ForEach(searchResults.NoMatches.Add);
                    }
                }
            }

            return searchResults;
        }

        private bool PropertyValueMatched(IEnumerable<string> propertyValues, string searchField)
        {
            var isMatch = false;
            foreach (var propertyValue in propertyValues)
            {
                // Substring test ignoring case: "led" matches "LED_Example". An empty search text
                // gives IndexOf 0, so every non-null value matches and every configuration passes
                // on to the category check.
                if (propertyValue != null && propertyValue.IndexOf(searchField, System.StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    isMatch = true;
                    break;
                }
            }
            return isMatch;
        }

        private static void CheckIfProjectMatchesSearchCriteria(ExampleProjectTemplateSearchResults<TResult> searchResults, object treeViewItem,
            ExampleProjectTemplateCategoryFilter categoryFilter, IDictionary<object, ExampleProjectTemplateCategoryFilter> searchLookupByFilter)
        {
            // All skips the flag lookup, so items missing from the filter lookup still match.
            if (categoryFilter == ExampleProjectTemplateCategoryFilter.All)
            {
                searchResults.Matches.Add(treeViewItem);
            }
            else
            {
                if (searchLookupByFilter.ContainsKey(treeViewItem))
                {
                    // Every flag bit asked for must be set on the item: an item tagged A|B matches
                    // filter A but not filter A|C.
                    if ((searchLookupByFilter[treeViewItem] & categoryFilter) == categoryFilter)
                    {
                        searchResults.Matches.Add(treeViewItem);
                    }
                    else
                    {
                        searchResults.NoMatches.Add(treeViewItem);
                    }
                }
                else
                {
                    // An item with no entry in the filter lookup can't satisfy a specific filter.
                    searchResults.NoMatches.Add(treeViewItem);
                }
            }
        }
    }
}
