// Stand-in for the IDE (Teltarex Studio host): the options of the C compiler in a project configuration.
namespace Teltarex.Studio.Extensibility.Toolchain
{
    public class CCompilerOptions : CompilerOptions
    {
    }
}
