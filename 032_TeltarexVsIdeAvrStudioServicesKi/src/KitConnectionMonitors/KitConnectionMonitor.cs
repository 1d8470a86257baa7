/*
 * Serves as the base for kit connection monitors: subclasses supply the name, start and stop
 * listening, and list attached kits, then call OnKitConnectionModified to raise the shared event.
 */
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Services.KitCommunication.KitCommunicationService.CommonInterfaces;
using System;

namespace Teltarex.VsIde.AvrStudio.Services.KitCommunication.KitCommunicationService.KitConnectionMonitors
{
    internal abstract class KitConnectionMonitor : IKitConnectionMonitor
    {
        public abstract string Name { get; }

        public abstract void StartListening();

        public abstract void StopListening();

        public abstract IEnumerable<IKitInfo> GetAttachedKitInfos();

        public event EventHandler<KitConnectionStatusEventArgs<IKitInfo>> KitConnectionModified;

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        protected void OnKitConnectionModified(IKitInfo kitInfo, bool connected)
        {
            KitConnectionModified?.Invoke(this, new KitConnectionStatusEventArgs<IKitInfo>(kitInfo, connected));
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running Dispose(false) again after an explicit Dispose.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Receives true from Dispose and false from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        ~KitConnectionMonitor()
        {
            Dispose(false);
        }
    }

}
