/*
 * Reports the installed ASF versions: the full list, or just the latest one or the oldest one.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
    using System.Collections.Generic;
    using Teltarex.Studio.Services;

    public interface IAsfVersionInfoProvider
    {
        IList<InstalledAsfVersion> GetInstalledAsfVersions();

        InstalledAsfVersion GetLatestAsfVersion();

        InstalledAsfVersion GetOldestAsfVersion();
    }
}
