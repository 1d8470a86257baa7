// Stand-in for the IDE (Teltarex Studio host): the toolchain service.
namespace Teltarex.Studio.Extensibility.Toolchain
{
    public interface IToolchainService
    {
        IToolchainPackagesManager GetPackagesManager(string toolchainName);
    
        System.Collections.Generic.IEnumerable<IToolchain> GetAllToolchains();

        IToolchain GetToolchain(string name, string flavour);
}
}
