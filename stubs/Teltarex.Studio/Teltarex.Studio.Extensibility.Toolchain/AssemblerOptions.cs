// Stand-in for the IDE (Teltarex Studio host): the options of an assembler in a project configuration.
using System.Collections.Generic;

namespace Teltarex.Studio.Extensibility.Toolchain
{
    public class AssemblerOptions
    {
        public IList<string> IncludePaths { get; set; } = new List<string>();

        public bool SupressWarnings { get; set; }

        public string DebugLevel { get; set; } = string.Empty;

        public string MiscellaneousSettings { get; set; } = string.Empty;

        public IDictionary<string, IList<string>> OtherProperties { get; set; } = new Dictionary<string, IList<string>>();
    }
}
