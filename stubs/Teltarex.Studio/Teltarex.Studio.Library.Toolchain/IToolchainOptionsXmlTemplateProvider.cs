// Stand-in for the IDE (Teltarex Studio host): the XML template that describes a toolchain's option properties.
namespace Teltarex.Studio.Library.Toolchain
{
    public interface IToolchainOptionsXmlTemplateProvider
    {
    }
}
