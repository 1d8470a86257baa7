// Stand-in for the IDE (Teltarex Studio host): a toolchain with a C compiler.
namespace Teltarex.Studio.Extensibility.Toolchain
{
    public interface ICCompilerToolchain : IToolchain
    {
        /// <summary>The C toolchain's options read from their options text for the device.</summary>
        ProjectToolchainOptions CreateProjectToolchainOptions(string options, string device);
    }
}
