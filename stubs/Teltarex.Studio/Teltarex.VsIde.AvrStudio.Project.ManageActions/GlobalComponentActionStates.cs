// Stand-in for the IDE (Teltarex Studio host): switches that apply to every component action of the project system.
namespace Teltarex.VsIde.AvrStudio.Project.ManageActions
{
    public class GlobalComponentActionStates
    {
        /// <summary>Whether adding a component opens the project's main file.</summary>
        public bool OpenMainFileWhenAddingComponent { get; set; } = true;
    }
}
