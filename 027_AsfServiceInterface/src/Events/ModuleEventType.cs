/*
 * Lists the ways a module can change, as carried by ModuleEventArgs.
 */
using System;
using System.Runtime.InteropServices;

namespace Asf.Service.Interface.Events
{
    [Guid("174FD7D0-8B20-4907-9CDF-AD17051E3934")]
    public enum ModuleEventType
    {
        Add,
        Remove,
        ConfigurationChange
    }
}
