// Stand-in for the IDE (Teltarex Studio host): one configuration of an AVR project.
namespace Teltarex.VsIde.AvrStudio.Project.Management
{
    public class AvrProjectConfig
    {
        public AvrProjectConfig(string name, AvrProjectConfigProperties properties)
        {
            Name = name;
            ConfigurationProperties = properties;
        }

        public string Name { get; }

        public object ConfigurationProperties { get; }
    }
}
