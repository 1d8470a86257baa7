namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    /// <summary>
    /// Delegate handler for selection changed event.
    /// </summary>
    /// <param name="exampleProjectInfo">example project information.</param>
    public delegate void SelectedExampleProjectItemChangedHandler(ExampleProjectInfo exampleProjectInfo);
}
