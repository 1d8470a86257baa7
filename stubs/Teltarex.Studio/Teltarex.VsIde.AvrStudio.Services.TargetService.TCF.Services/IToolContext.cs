// Stand-in for the IDE (Teltarex Studio host): the TCF context of a connected tool, taking the tool's text commands.
namespace Teltarex.VsIde.AvrStudio.Services.TargetService.TCF.Services
{
    using Teltarex.Studio.Services;

    public interface IToolContext
    {
        string GetName();

        string GenericStringCommand(string command, out IStatus status);
    }
}
