// Stand-in for the IDE (Teltarex Studio host): the AVR project node of the project system.
using Microsoft.VisualStudio.Project;
using Teltarex.Studio.Extensibility.Toolchain;

namespace Teltarex.VsIde.AvrStudio.Project.Management
{
    public class AvrProjectNode : ProjectNode
    {
        public string ProjectName { get; set; }

        /// <summary>The project's device setting.</summary>
        public AvrPlatformSettings PlatformSettings { get; } = new AvrPlatformSettings();

        /// <summary>The project's folder on disk.</summary>
        public AvrConfigurationManager ConfigurationManager { get; } = new AvrConfigurationManager();

        /// <summary>The toolchain the project builds with (set by the host's toolchain service).</summary>
        public IToolchain Toolchain { get; set; }

        /// <summary>
        /// The property's value (read from the project's properties here, with nothing left to evaluate).
        /// </summary>
        public string GetProjectPropertyEx(string propertyName)
        {
            return GetProjectProperty(propertyName);
        }

        public IToolchain GetCurrentToolchain()
        {
            return Toolchain;
        }

        /// <summary>The name of the project's active configuration, or null when it has none.</summary>
        public string GetActiveConfiguration(string projectName)
        {
            var properties = ConfigurationManager.GetActiveConfigProperties();
            return properties == null ? null : properties.Name;
        }
    }
}
