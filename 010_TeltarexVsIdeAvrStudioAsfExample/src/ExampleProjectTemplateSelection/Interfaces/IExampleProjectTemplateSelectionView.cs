namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces
{
    /// <summary>
    /// View interface responsible for displaying search results and clearing search results.
    /// </summary>
    /// <typeparam name="TData">Search data used for search.</typeparam>
    /// <typeparam name="TResult">Search results received after search.</typeparam>
    public interface IExampleProjectTemplateSelectionView<TData, TResult>
    {
        /// <summary>
        /// Displays the search results.
        /// </summary>
        void DisplaySearchResults(IExampleProjectTemplateSearchResults<TResult> searchResults);

        /// <summary>
        /// Clears the search results.
        /// </summary>
        void ClearSearchResults(IExampleProjectTemplateSearchData<TData> searchData);
    }
}
