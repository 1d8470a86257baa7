// Stand-in for the IDE (Teltarex Studio host): the options of a compiler in a project configuration.
using System.Collections.Generic;

namespace Teltarex.Studio.Extensibility.Toolchain
{
    public class CompilerOptions
    {
        public IList<string> IncludePaths { get; set; } = new List<string>();

        /// <summary>The toolchain's own include folders (its standard headers).</summary>
        public IList<string> DefaultIncludePaths { get; set; } = new List<string>();

        public IList<string> SymbolDefines { get; set; } = new List<string>();

        public IList<string> SymbolUndefines { get; set; } = new List<string>();

        public string OptimizationLevel { get; set; } = string.Empty;

        public string DebugLevel { get; set; } = string.Empty;

        public string MiscellaneousSettings { get; set; } = string.Empty;

        public bool Verbose { get; set; }

        public bool WarningsAsErrors { get; set; }

        public IDictionary<string, IList<string>> OtherProperties { get; set; } = new Dictionary<string, IList<string>>();
    }
}
