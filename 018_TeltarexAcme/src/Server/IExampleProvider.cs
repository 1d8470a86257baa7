/*
 * Example source contract: list available projects, download one, which returns a string, and
 * create a project from one using creation info.
 */
using System.Collections.Generic;

namespace Teltarex.Acme.Server
{
    /// <summary>
    /// Class that provide examples
    /// </summary>
    public interface IExampleProvider
    {
        List<IExampleProjectInfo> GetAvailableProjects();
        string DownloadProject(IExampleProjectInfo projectInfo);
        void CreateProject(IExampleProjectInfo projectInfo, ProjectCreationInfo creationInfo);
    }
}
