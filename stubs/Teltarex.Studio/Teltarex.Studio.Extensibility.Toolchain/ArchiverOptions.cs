// Stand-in for the IDE (Teltarex Studio host): the options of a toolchain's archiver.
using System.Collections.Generic;

namespace Teltarex.Studio.Extensibility.Toolchain
{
    public class ArchiverOptions
    {
        public string MiscellaneousSettings { get; set; } = string.Empty;

        public IDictionary<string, IList<string>> OtherProperties { get; set; } = new Dictionary<string, IList<string>>();
    }
}
