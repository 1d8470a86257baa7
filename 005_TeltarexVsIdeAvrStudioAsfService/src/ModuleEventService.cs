namespace Teltarex.VsIde.AvrStudio.Asf.Service
{
    using System;
    using global::Asf.Service.Interface.Events;
    using Navigator;

    /// <summary>
    /// Module Event Service class.
    /// </summary>
    class ModuleEventService : IModuleEventService, SModuleEventService
    {
        /// <summary>
        /// Initializes a new instance of the ModuleEventService class.
        /// </summary>
        public ModuleEventService()
        {
            // Subscribes for the lifetime of the process; the static event keeps this instance
            // alive and forwarding.
            ModuleEvent.ModuleChanged += this.ModuleEvent_ModuleChanged;
        }
        /// <summary>
        /// Occurs after a module is changed.
        /// </summary>
        public event EventHandler<ModuleEventArgs> ModuleChanged;

        /// <summary>
        /// Raises the <see cref="ModuleChanged"/> caused by the external trigger.
        /// </summary>
        /// <param name="args">The arguments passed for Module event change.</param>
        public void RaiseModuleEventChanged(object sender, ModuleEventArgs args)
        {
            // With no subscribers the event is null, so raising it unguarded would throw.
            if (null != this.ModuleChanged)
            {
                // Re-raised with this service as sender, so listeners never see the original
                // sender.
                this.ModuleChanged(this, args);
            }
        }

        /// <summary>
        /// Handels the Module Changed event.
        /// </summary>
        /// <param name="sender">Sender's instance</param>
        /// <param name="e">The arguments passed for Module event change.</param>
        private void ModuleEvent_ModuleChanged(object sender, ModuleEventArgs e)
        {
            this.RaiseModuleEventChanged(sender, e);
        }
    }
}
