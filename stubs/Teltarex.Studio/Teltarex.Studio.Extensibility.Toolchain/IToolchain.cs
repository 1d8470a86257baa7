// Stand-in for the IDE (Teltarex Studio host): a toolchain that builds a project.
namespace Teltarex.Studio.Extensibility.Toolchain
{
    public interface IToolchain
    {
        ToolchainInfo Info { get; }

        /// <summary>The provider of the toolchain's options page (a Library.Toolchain.ToolchainOptionsControlProvider), or null.</summary>
        object GetToolchainOptionsControlProvider();

        /// <summary>The dependency information of the last build of the given output, or null when there is none.</summary>
        INavigationViewInformation GetNavigationViewInformationProvider(string outputDirectory, string outputType, string outputFile);
    }
}
