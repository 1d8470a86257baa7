// Stand-in for the IDE (Teltarex Studio host): a watcher of kit connections (USB, network) of the kit communication service.
namespace Teltarex.VsIde.AvrStudio.Services.KitCommunication.KitCommunicationService.CommonInterfaces
{
    using System;
    using System.Collections.Generic;

    public interface IKitConnectionMonitor : IDisposable
    {
        string Name { get; }

        void StartListening();

        void StopListening();

        IEnumerable<IKitInfo> GetAttachedKitInfos();

        event EventHandler<KitConnectionStatusEventArgs<IKitInfo>> KitConnectionModified;
    }
}
