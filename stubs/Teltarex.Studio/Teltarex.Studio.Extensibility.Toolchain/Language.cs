// Stand-in for the IDE (Teltarex Studio host): the language of a project ("Language" project property).
namespace Teltarex.Studio.Extensibility.Toolchain
{
    public enum Language
    {
        C,
        CPP
    }
}
