// Stand-in for the IDE (Teltarex Studio host): what a project builds ("OutputType" project property).
namespace Teltarex.Studio.Extensibility.Toolchain
{
    public enum BuildOutputArtifactType
    {
        Executable,
        StaticLibrary
    }
}
