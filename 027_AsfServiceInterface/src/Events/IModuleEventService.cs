using System;
using System.Runtime.InteropServices;

namespace Asf.Service.Interface.Events
{
    /// <summary>
    /// Exposes events that occur within the framework related to the modules of a project.
    /// </summary>
    [ComVisible(true)]
    [Guid("56ACFAC8-47EA-4214-B1F1-24202DD631B5")]
    public interface IModuleEventService
    {
        /// <summary>
        /// Occurs when a module is selected, removed, or has its configuration changed for a project.
        /// </summary>
        event EventHandler<ModuleEventArgs> ModuleChanged;
    }
}
