using System;
using System.IO;
using Fdk.DataProvider.ProjectSettingsSaver;
using Microsoft.VisualStudio.Shell;

namespace Fdk.DataProvider.DataModel
{
    public partial class AsfExampleProjectContributor
    {
        /// <summary>
        /// The saved new-FDK-project location when it still exists; otherwise the IDE's projects
        /// location, or without DTE a Teltarex Studio folder under the user's documents.
        /// </summary>
        private static string GetDefaultBaseFolderForProjectCreation()
        {
            var projLocation = FdkProjectSettingsContext.ProjectLocation;
            if (!string.IsNullOrEmpty(projLocation) && Directory.Exists(projLocation))
            {
                return projLocation;
            }

            var dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte != null)
            {
                return dte.get_Properties("Environment", "ProjectsAndSolution").Item("ProjectsLocation").Value.ToString();
            }

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Teltarex Studio");
        }
    }
}
