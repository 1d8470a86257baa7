// Stand-in for the IDE (Teltarex Studio host): a toolchain that builds a project.
namespace Teltarex.Studio.Extensibility.Toolchain
{
    public interface IToolchain
    {
        ToolchainInfo Info { get; }
    }
}
