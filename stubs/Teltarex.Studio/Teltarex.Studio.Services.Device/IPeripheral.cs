// Stand-in for the IDE (Teltarex Studio host): a peripheral module of a device and its register groups.
namespace Teltarex.Studio.Services.Device
{
    using System.Collections.Generic;

    public interface IPeripheral
    {
        string Name { get; }

        IList<IRegisterGroup> RegisterGroups { get; }
    }
}
