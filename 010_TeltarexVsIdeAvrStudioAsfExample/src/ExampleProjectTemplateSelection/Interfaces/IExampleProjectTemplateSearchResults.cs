namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces
{
    /// <summary>
    /// Interface for search result object.
    /// </summary>
    /// <typeparam name="TResult">Type of Search result.</typeparam>
    public interface IExampleProjectTemplateSearchResults<TResult>
    {
        /// <summary>
        /// Gets the search results.
        /// </summary>
        TResult SearchResults { get; }
    }
}
