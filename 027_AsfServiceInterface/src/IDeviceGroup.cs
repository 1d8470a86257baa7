/*
 * Describes a named group of devices that can nest further groups.
 */
using System.Collections.Generic;

namespace Asf.Service.Interface
{
    public interface IDeviceGroup
    {
        string Name { get; }
        IEnumerable<IDeviceGroup> Subgroups { get; }
        IEnumerable<string> Devices { get; }
    }
}
