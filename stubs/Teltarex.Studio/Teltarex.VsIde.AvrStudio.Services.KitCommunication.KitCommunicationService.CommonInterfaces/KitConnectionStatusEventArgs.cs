// Stand-in for the IDE (Teltarex Studio host): a kit that was connected or disconnected.
namespace Teltarex.VsIde.AvrStudio.Services.KitCommunication.KitCommunicationService.CommonInterfaces
{
    using System;

    public class KitConnectionStatusEventArgs<T> : EventArgs
    {
        public KitConnectionStatusEventArgs(T kitInfo, bool connected)
        {
            this.KitInfo = kitInfo;
            this.Connected = connected;
        }

        public T KitInfo { get; }

        public bool Connected { get; }
    }
}
