// Stand-in for the IDE (Teltarex Studio host): the configurations (Debug, Release, ...) of an AVR project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Teltarex.VsIde.AvrStudio.Project.Management
{
    public class AvrConfigurationManager
    {
        public IList<AvrProjectConfig> ProjectConfigurations { get; } = new List<AvrProjectConfig>();

        /// <summary>Name of the active configuration; the first configuration when unset.</summary>
        public string ActiveConfigurationName { get; set; }

        /// <summary>Runs the change on the properties of each configuration.</summary>
        public void ModifyAllConfigurations(Action<AvrProjectConfigProperties> modify)
        {
            foreach (var config in ProjectConfigurations)
            {
                modify((AvrProjectConfigProperties)config.ConfigurationProperties);
            }
        }

        /// <summary>The active configuration's properties, or null when the project has none.</summary>
        public AvrProjectConfigProperties GetActiveConfigProperties()
        {
            var config = ProjectConfigurations.FirstOrDefault(c => string.Equals(c.Name, ActiveConfigurationName, StringComparison.OrdinalIgnoreCase))
                         ?? ProjectConfigurations.FirstOrDefault();
            return config == null ? null : config.ConfigurationProperties as AvrProjectConfigProperties;
        }
    }
}
