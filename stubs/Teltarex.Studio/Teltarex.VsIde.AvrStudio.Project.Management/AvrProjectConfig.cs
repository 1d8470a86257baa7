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

        /// <summary>The configuration's name, as the IDE's configuration object gives it.</summary>
        public string ConfigName => Name;

        public object ConfigurationProperties { get; }

        /// <summary>1 when this is the Debug configuration, else 0.</summary>
        public int get_IsDebugOnly(out int isDebugOnly)
        {
            isDebugOnly = Name == "Debug" ? 1 : 0;
            return 0;
        }

        /// <summary>1 when this is the Release configuration, else 0.</summary>
        public int get_IsReleaseOnly(out int isReleaseOnly)
        {
            isReleaseOnly = Name == "Release" ? 1 : 0;
            return 0;
        }
    }
}
