namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces
{
    /// <summary>
    /// Interface for search data object.
    /// </summary>
    /// <typeparam name="TData">Type of Search data.</typeparam>
    public interface IExampleProjectTemplateSearchData<TData>
    {
        /// <summary>
        /// Gets the search data.
        /// </summary>
        TData SearchData { get; }
    }
}
