// Stand-in for the IDE (Teltarex Studio host): what a toolchain's build knows about the output's dependencies.
using System.Collections.Generic;

namespace Teltarex.Studio.Extensibility.Toolchain
{
    public interface INavigationViewInformation
    {
        /// <summary>The files the build read that lie outside the project.</summary>
        IEnumerable<DependenciesNavigationViewData> GetExternalDependencyFiles();
    }
}
