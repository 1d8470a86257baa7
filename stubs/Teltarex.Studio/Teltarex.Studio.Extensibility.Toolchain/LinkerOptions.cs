// Stand-in for the IDE (Teltarex Studio host): the linker part of a project's toolchain options.
using System.Collections.Generic;

namespace Teltarex.Studio.Extensibility.Toolchain
{
    public class LinkerOptions
    {
        public IList<string> Libraries { get; set; } = new List<string>();

        public IList<string> LibrarySearchPaths { get; set; } = new List<string>();

        public string MiscellaneousSettings { get; set; } = string.Empty;

        public IDictionary<string, IList<string>> OtherProperties { get; set; } = new Dictionary<string, IList<string>>();
    }
}
