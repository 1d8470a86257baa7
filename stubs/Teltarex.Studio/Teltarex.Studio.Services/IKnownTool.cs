// Stand-in for the IDE (Teltarex Studio host): a tool known to the target service.
namespace Teltarex.Studio.Services
{
    using Teltarex.VsIde.AvrStudio.Services.TargetService.TCF.Services;

    public interface IKnownTool
    {
        IToolContext ToolContext { get; }

        bool IsOnUsbList { get; }
    }
}
