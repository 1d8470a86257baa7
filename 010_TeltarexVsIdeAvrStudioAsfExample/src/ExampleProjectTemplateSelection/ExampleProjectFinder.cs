/*
 * Looks up where a project's example help lives by reading the project's framework configuration,
 * returning its online help URL or its offline help path depending on the requested kind. If
 * reading throws, the error goes to the status report service when that service was obtained. In
 * that case, and whenever no project, config or value is found, the caller gets an empty string,
 * so an emptiness check is all a caller needs.
 */
using System;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    public static class ExampleProjectFinder
    {
        /// <summary>
        /// Resolved once from the shell's global service provider when the class is first used. It
        /// may be null, in which case read failures are swallowed without any report.
        /// </summary>
        private static readonly IStatusReportService StatusReporter = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
            
        public static string GetHelpLocationFromFrameworkConfig(EnvDTE.Project project, ExampleProjectHelpHandler.Projecthelp projecthelp)
        {
            if (project != null)
            {
                try
                {
                    var frameworkConfig = ProjectFrameworkConfigReader.Read(project);
                    if (frameworkConfig != null)
                    {
                        switch (projecthelp)
                        {
                            case ExampleProjectHelpHandler.Projecthelp.Online:
                                if (!string.IsNullOrEmpty(frameworkConfig.HelpFileUrl))
                                    return frameworkConfig.HelpFileUrl;
                                break;
                            case ExampleProjectHelpHandler.Projecthelp.Offline:
                                if (!string.IsNullOrEmpty(frameworkConfig.HelpFilePath))
                                    return frameworkConfig.HelpFilePath;
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (StatusReporter != null)
                    {
                        StatusReporter.ReportStatus(new Status(14000, StatusSeverity.Error, "Could not find the help documentation Path", ex));
                    }
                }
            }

            return string.Empty;
        }
    }
}
