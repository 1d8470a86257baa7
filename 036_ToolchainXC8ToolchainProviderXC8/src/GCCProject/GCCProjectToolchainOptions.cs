/*
 * A toolchain options type that adds nothing except a string form that is always empty.
 */
using Teltarex.Studio.Extensibility.Toolchain;

namespace Toolchain.XC8ToolchainProvider.XC8Common.GCCProject
{
    public class GCCProjectToolchainOptions : ProjectToolchainOptions
    {
        public override string ToString() 
        {
            return string.Empty;
        }
    }
}
