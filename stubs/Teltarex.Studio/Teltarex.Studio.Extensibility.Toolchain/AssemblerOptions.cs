// Stand-in for the IDE (Teltarex Studio host): the options of an assembler in a project configuration.
using System.Collections.Generic;

namespace Teltarex.Studio.Extensibility.Toolchain
{
    public class AssemblerOptions
    {
        public IList<string> IncludePaths { get; set; } = new List<string>();
    }
}
