using System.Collections.Generic;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces
{
    /// <summary>
    /// Interface provides methods to interact with view interface for search functionality.
    /// </summary>
    /// <typeparam name="TData">Type of search data used for search.</typeparam>
    /// <typeparam name="TResult">Type of search result to be received.</typeparam>
    public interface IExampleProjectTemplateSelectionPresenter<TData, TResult>
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Gets the device family list.
        /// </summary>
        /// <value>The device family list.</value>
        IList<string> DeviceFamilyList { get; }

        /// <summary>
        /// Gets the category filter names.
        /// </summary>
        /// <value>The category filter names.</value>
        IList<string> CategoryFilterNames { get; }
        
        /// <summary>
        /// Method to load device family specific example project templates collection.
        /// </summary>
        /// <param name="extensionId">String representation of the extension.</param>
        /// <param name="asfVersion">Current ASF version.</param>
        /// <param name="deviceFamilyName">Name of the device family.</param>
        /// <returns>specific example project templates collection based on device family.</returns>
        ExampleProjectTemplates LoadExampleProjectTemplates(string extensionId, string asfVersion, string deviceFamilyName);

        /// <summary>
        /// Gets the device family display names.
        /// </summary>
        /// <returns>Device family display names.
        /// </returns>
        IList<string> GetDeviceFamilyDisplayNames();

        /// <summary>
        /// Determines whether [has project templates] [the specified example project templates].
        /// </summary>
        /// <param name="exampleProjectTemplates">The example project templates.</param>
        /// <returns>True if project template available else False.</returns>
        bool HasProjectTemplates(ExampleProjectTemplates exampleProjectTemplates);

        /// <summary>
        /// Performs the search.
        /// </summary>
        /// <param name="searchField">The search field.</param>
        /// <param name="categoryFilter">The category filter.</param>
        /// <param name="searchData">The search data.</param>
        /// <param name="searcher">The searcher.</param>
        void PerformSearch(
            string searchField,
            ExampleProjectTemplateCategoryFilter categoryFilter,
            IExampleProjectTemplateSearchData<TData> searchData,
            IExampleProjectTemplateSearcher<TData, TResult> searcher);

        /// <summary>
        /// Gets the example project information.
        /// </summary>
        /// <param name="exampleProjectTemplateConfigurationInfo">The example project template configuration information.</param>
        /// <returns>Example project information.</returns>
        ExampleProjectInfo GetExampleProjectInfo(ExampleProjectTemplateConfigurationInfo exampleProjectTemplateConfigurationInfo);
    }
}
