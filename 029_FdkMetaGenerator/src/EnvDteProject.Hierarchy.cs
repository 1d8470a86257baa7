using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;

namespace Fdk.MetaGenerator
{
    /// <summary>
    /// The ASF service cache and the hierarchy access of the EnvDte project.
    /// </summary>
    public partial class EnvDteProject
    {
        /// <summary>
        /// Cached ASF service, looked up by the AsfService property.
        /// </summary>
        private Asf.Service.Interface.IAsfServiceEx _asfService;

        /// <summary>
        /// Gets the project hierarchy.
        /// </summary>
        public IVsHierarchy GetProjectHierarchy()
        {
            return Fdk.Common.ProjectUtilities.GetProjectHierarchy(_project);
        }
    }
}
