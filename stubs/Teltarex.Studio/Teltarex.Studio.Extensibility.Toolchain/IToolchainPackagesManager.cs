// Stand-in for the IDE (Teltarex Studio host): the packages of one toolchain.
namespace Teltarex.Studio.Extensibility.Toolchain
{
    public interface IToolchainPackagesManager
    {
        ToolchainPackage DefaultPackage { get; }
    }
}
