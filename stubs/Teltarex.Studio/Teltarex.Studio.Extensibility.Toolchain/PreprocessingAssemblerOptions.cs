// Stand-in for the IDE (Teltarex Studio host): the options of a toolchain's preprocessing assembler.
using System.Collections.Generic;

namespace Teltarex.Studio.Extensibility.Toolchain
{
    public class PreprocessingAssemblerOptions
    {
        public IList<string> IncludePaths { get; set; } = new List<string>();

        public string SupressWarnings { get; set; } = string.Empty;

        public string DebugLevel { get; set; } = string.Empty;

        public string MiscellaneousSettings { get; set; } = string.Empty;

        public IDictionary<string, IList<string>> OtherProperties { get; set; } = new Dictionary<string, IList<string>>();
    }
}
