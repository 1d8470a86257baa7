// Stand-in for the IDE (Teltarex Studio host): what the kit communication service knows of an attached kit.
namespace Teltarex.VsIde.AvrStudio.Services.KitCommunication.KitCommunicationService.CommonInterfaces
{
    public interface IKitInfo
    {
    }
}
