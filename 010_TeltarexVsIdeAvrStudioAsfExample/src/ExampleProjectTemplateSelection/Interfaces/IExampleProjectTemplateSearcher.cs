namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces
{
    /// <summary>
    /// Interface for Search methods to search example project.
    /// </summary>
    /// <typeparam name="TData">Search data type</typeparam>
    /// <typeparam name="TResult">Search result type</typeparam>
    public interface IExampleProjectTemplateSearcher<TData, TResult>
    {
        /// <summary>
        /// Searches the example projects in example project templates tree.
        /// </summary>
        /// <param name="searchField">Search text field.</param>
        /// <param name="filter">Category filter.</param>
        /// <param name="exampleProjectSearchData">Search data.</param>
        /// <returns>
        /// Search results.
        /// </returns>
        IExampleProjectTemplateSearchResults<TResult> Search(
            string searchField,
            ExampleProjectTemplateCategoryFilter filter,
            IExampleProjectTemplateSearchData<TData> exampleProjectSearchData);

        /// <summary>
        /// Searches the example projects in example project templates tree based on parameter passed.
        /// </summary>
        /// <param name="searchField">The search field.</param>
        /// <param name="categoryFilter">The category filter.</param>
        /// <param name="exampleProjectSearchData">The example project search data.</param>
        /// <param name="property">The property.</param>
        /// <returns>
        /// Search results.
        /// </returns>
        IExampleProjectTemplateSearchResults<TResult> Search(
            string searchField,
            ExampleProjectTemplateCategoryFilter categoryFilter, 
            IExampleProjectTemplateSearchData<TData> exampleProjectSearchData,
            string property);
    }
}
