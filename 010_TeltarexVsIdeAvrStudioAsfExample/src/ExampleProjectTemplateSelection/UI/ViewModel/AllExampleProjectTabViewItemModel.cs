namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    /// <summary>
    /// Contains the view model for all tab item
    /// </summary>
    public class AllExampleProjectTabViewItemModel : ExampleProjectTabItemModel
    {
        /// <summary>
        /// Constructs a ViewModel for AllExampleProjectTreeView.
        /// </summary>
        /// <param name="hostExampleProjectControlViewModel">The ViewModel for ExampleProjectSelectionControl.</param>
        public AllExampleProjectTabViewItemModel(ExampleProjectSelectionViewModel hostExampleProjectControlViewModel) : base(hostExampleProjectControlViewModel, new AllProjectsTreeViewModel(hostExampleProjectControlViewModel))
        {
        }
    }
}
