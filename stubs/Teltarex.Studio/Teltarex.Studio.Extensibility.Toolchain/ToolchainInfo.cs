// Stand-in for the IDE (Teltarex Studio host): the description of an installed toolchain.
namespace Teltarex.Studio.Extensibility.Toolchain
{
    public class ToolchainInfo
    {
        public string DisplayName { get; set; }

        public string ToolchainType { get; set; }
    }
}
