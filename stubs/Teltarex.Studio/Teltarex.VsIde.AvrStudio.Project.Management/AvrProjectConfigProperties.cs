// Stand-in for the IDE (Teltarex Studio host): the properties of one AVR project configuration.
using Teltarex.Studio.Extensibility.Toolchain;

namespace Teltarex.VsIde.AvrStudio.Project.Management
{
    public class AvrProjectConfigProperties
    {
        public string Name { get; set; }

        public ProjectToolchainOptions ToolchainOptions { get; set; }

        public string OutputDirectory { get; set; }

        public string OutputFile { get; set; }

        public bool UsesExternalMakeFile { get; set; }
    }
}
