// Stand-in for the IDE (Teltarex Studio host): the provider of a toolchain's options page.
namespace Teltarex.Studio.Library.Toolchain
{
    public class ToolchainOptionsControlProvider
    {
        public IToolchainOptionsXmlTemplateProvider TemplateProvider { get; set; }
    }
}
