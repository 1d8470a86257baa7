namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    /// <summary>
    /// Contains the view model for categories tab item
    /// </summary>
    public class CategoriesExampleProjectTabViewItemModel : ExampleProjectTabItemModel
    {
        /// <summary>
        /// Constructs a ViewModel for CategoriesExampleProjectTreeView.
        /// </summary>
        /// <param name="catgory">The category to display.</param>
        /// <param name="hostExampleProjectControlViewModel">The ViewModel for ExampleProjectSelectionControl.</param>
        public CategoriesExampleProjectTabViewItemModel(string catgory, ExampleProjectSelectionViewModel hostExampleProjectControlViewModel) : base(hostExampleProjectControlViewModel, new CategoriesTreeViewModel(catgory, hostExampleProjectControlViewModel))
        {
        }
    }
}
