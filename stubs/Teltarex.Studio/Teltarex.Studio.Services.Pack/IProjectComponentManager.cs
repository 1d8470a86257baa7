// Stand-in for the IDE (Teltarex Studio host): the pack components of one project.
using System.Collections.Generic;

namespace Teltarex.Studio.Services.Pack
{
    public interface IProjectComponentManager
    {
        IEnumerable<IProjectComponent> ProjectComponents { get; }

        IEnumerable<IProjectComponent> DeviceComponentsPresentInProject { get; }

        IEnumerable<IComponentContext> GetVersions(IProjectComponent component);

        /// <summary>Removes the project's components that match any of the queries.</summary>
        void RemoveComponents(IEnumerable<ComponentQuery> queries, ComponentActionSetting setting);

        void UpdateComponentToSpecificVersion(IProjectComponent component, IComponentContext version, ComponentActionSetting setting);
    }
}
