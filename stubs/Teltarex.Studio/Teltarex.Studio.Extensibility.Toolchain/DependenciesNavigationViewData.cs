// Stand-in for the IDE (Teltarex Studio host): one dependency file of a build.
namespace Teltarex.Studio.Extensibility.Toolchain
{
    public class DependenciesNavigationViewData
    {
        /// <summary>The file name as the build names it.</summary>
        public string File { get; set; }

        public string AbsolutePath { get; set; }
    }
}
