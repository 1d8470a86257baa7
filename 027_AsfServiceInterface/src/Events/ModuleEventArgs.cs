using EnvDTE;
using System;

namespace Asf.Service.Interface.Events
{
    /// <summary>
    /// Carries the project, affected module and kind of change for ModuleChanged handlers.
    /// </summary>
    public class ModuleEventArgs : EventArgs
    {
        public ModuleEventArgs(Project project, IAsfModule module, ModuleEventType moduleEventType)
        {
            // Properties have private setters, so these values stay fixed after construction.
            this.Project = project;
            this.Module = module;
            this.ModuleEventType = moduleEventType;
        }

        /// <summary>
        /// Gets the <see cref="Project"/> associated with the event.
        /// </summary>
        /// <value>The project.</value>
        public Project Project { get; private set; }

        /// <summary>
        /// Gets the <see cref="IAsfModule"/> that was affected.
        /// </summary>
        /// <value>The module.</value>
        public IAsfModule Module { get; private set; }

        /// <summary>
        /// Gets the manner in which the <see cref="Events.ModuleEventArgs.Module"/> was changed.
        /// </summary>
        /// <value>The module event type.</value>
        public ModuleEventType ModuleEventType { get; private set; }
    }
}
