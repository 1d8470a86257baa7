// Stand-in for the IDE (Teltarex Studio host): summary of a device in the device database.
using System.Collections.Generic;

namespace Teltarex.Studio.Services.Device
{
    public interface IDeviceSummary
    {
        string Name { get; }

        string Family { get; }

        string Subfamily { get; }

        IEnumerable<IProcessor> Processors { get; }
    }
}
