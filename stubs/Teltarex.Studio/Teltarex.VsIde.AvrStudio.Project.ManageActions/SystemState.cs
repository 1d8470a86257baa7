// Stand-in for the IDE (Teltarex Studio host): state shared by the project system's component actions.
namespace Teltarex.VsIde.AvrStudio.Project.ManageActions
{
    public static class SystemState
    {
        public static GlobalComponentActionStates GlobalComponentActionStates { get; } = new GlobalComponentActionStates();
    }
}
