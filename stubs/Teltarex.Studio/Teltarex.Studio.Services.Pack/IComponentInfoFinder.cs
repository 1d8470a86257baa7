// Stand-in for the IDE (Teltarex Studio host): looks components up in the installed packs.
using System.Collections.Generic;

namespace Teltarex.Studio.Services.Pack
{
    public interface IComponentInfoFinder
    {
        bool IsComponentAvailable(ComponentQuery query);

        bool IsComponentAvailableInLatestPack(ComponentQuery query);

        IEnumerable<IComponentInfo> GetComponentInfoListFromLatestPacks(ComponentQuery query);
    }
}
