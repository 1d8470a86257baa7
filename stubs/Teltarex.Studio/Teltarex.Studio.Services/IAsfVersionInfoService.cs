// Stand-in for the IDE (Teltarex Studio host): the framework-version service contract that 017 implements and 021 registers.
using System.Collections.Generic;

namespace Teltarex.Studio.Services
{
    public interface IAsfVersionInfoService
    {
        IEnumerable<AsfVersion> GetAllAsfVersions();

        IEnumerable<InstalledAsfVersion> GetInstalledAsfVersions();

        InstalledAsfVersion GetLatestAsfVersion();

        InstalledAsfVersion GetOldestAsfVersion();

        IAsfVersionInfoSelectorControl GetVersionSelectorControl();

        AsfVersion GetAsfVersion(string versionText);
    }
}
