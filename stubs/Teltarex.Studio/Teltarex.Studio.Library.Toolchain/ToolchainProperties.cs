// Stand-in for the IDE (Teltarex Studio host): a toolchain's option properties by key (e.g. "avrgcc.compiler.optimization.level").
using System.Collections.Generic;

namespace Teltarex.Studio.Library.Toolchain
{
    public class ToolchainProperties
    {
        public IDictionary<string, IList<string>> Properties { get; } = new Dictionary<string, IList<string>>();

        public void SetProperty(string key, string value)
        {
            Properties[key] = new List<string> { value };
        }

        public void SetProperty(string key, IList<string> values)
        {
            Properties[key] = values;
        }
    }
}
