namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase
{
    /// <summary>
    /// action group is classified into ADD and REMOVE
    /// </summary>
    public enum ModuleSelectionActionType
    {
        /// <summary>
        /// Add and Remove sort an action group by whether it puts module content into the project
        /// or takes it out.
        /// </summary>
        Add,
        Remove
    }
}
