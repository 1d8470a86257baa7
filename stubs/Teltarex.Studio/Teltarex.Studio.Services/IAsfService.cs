// Stand-in for the IDE (Teltarex Studio host): the base ASF service contract that IAsfServiceEx extends.
using System.Collections.Generic;
using EnvDTE;

namespace Teltarex.Studio.Services
{
    public interface IAsfService
    {
        void AddModule(Project project, string contentId, string moduleId, string configValue, string version);

        void RemoveModule(Project project, string contentId, string moduleId, string configValue, string version);

        IEnumerable<string> GetDevicesInSeries(Project project, string deviceSeriesName);
    }
}
