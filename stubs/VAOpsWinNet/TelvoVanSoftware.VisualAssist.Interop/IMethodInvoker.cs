// Stand-in for the IDE (Teltarex Studio host): the add-in host's interface for commands invoked by name.
namespace TelvoVanSoftware.VisualAssist.Interop
{
    public interface IMethodInvoker
    {
        object Invoke(string name, object[] args);
    }
}
