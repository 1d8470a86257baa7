/*
 * Drives the example-project help command: it decides whether the help button is enabled and, when
 * the command is invoked, opens the help of the first selected project. Both paths ask
 * ExampleProjectFinder for a help location of the requested kind, so the button is enabled only
 * when invoking it has a non-empty location to act on. An absolute http or https location opens in
 * the IDE's web browser window. Any other location is treated as an entry inside the project's ASF
 * distribution archive, which is extracted to the temp folder and started with the shell's default
 * handler.
 */
using System;
using System.Diagnostics;
using System.IO;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Ionic.Zip;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using sd = Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities.ASFQueryStatusResult;
using env = Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    public static class ExampleProjectHelpHandler
    {
        /// <summary>
        /// Chooses which framework-config field is consulted: Online reads HelpFileUrl and Offline
        /// reads HelpFilePath.
        /// </summary>
        public enum Projecthelp
        {
            Online,
            Offline
        }

        /// <summary>
        /// GetHelpButtonVisisbilityStatus
        /// </summary>
        public static sd GetHelpButtonVisisbilityStatus(Projecthelp projecthelp)
        {
            // Defaults to shown but disabled; it is enabled only for a loaded selected project
            // that has a help location of the requested kind.
            sd status = sd.SUPPORTED;
            EnvDTE.Project project = env.ProjectUtilities.GetFirstSelectedProject();
            if (project != null && !(project.IsProjectUnloaded()))
            {
                if (!string.IsNullOrEmpty(ExampleProjectFinder.GetHelpLocationFromFrameworkConfig(project, projecthelp)))
                {
                    status = sd.SUPPORTED | sd.ENABLED;
                }
            }
            return status;
        }
        
        /// <summary>
        /// InvokeExampleProjectHelp
        /// </summary>
        public static int InvokeExampleProjectHelp(Projecthelp projecthelp)
        {
            // Every failure on this path, including reading the archive and starting the process,
            // is reported as a warning and swallowed, and the method still returns S_OK.
            try
            {
                var project = env.ProjectUtilities.GetFirstSelectedProject();
                if (project != null)
                {
                    string path = ExampleProjectFinder.GetHelpLocationFromFrameworkConfig(project, projecthelp);
                    if (!string.IsNullOrEmpty(path))
                    {
                        // A location counts as a web link only when it parses as an absolute URI
                        // with the http or https scheme. An absolute https address goes to the
                        // browser, while a relative path such as docs/index.html falls through to
                        // archive extraction.
                        if (IsValidHtttpUrl(path))
                        {
                            launchWebLink(path);
                        }
                        else
                        {
                            // An empty string here means the distribution could not be resolved,
                            // and nothing is opened.
                            string extensionDirectory = GetExampleProjectExtensionDirectory(project);
                            if (!string.IsNullOrEmpty(extensionDirectory))
                            {
                                // The distribution base path is a zip archive holding the help entry.
                                string helpFilePath = ExtractHelpFile(extensionDirectory, path);
                                if (helpFilePath != null)
                                {
                                    // Starts the extracted file through its shell association, so
                                    // the program that opens it depends on the file's extension.
                                    Process.Start(helpFilePath);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var statusService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                if (statusService != null)
                {
                    statusService.ReportStatus(new Status(12000, StatusSeverity.Warning, "Unable to launch Example projects help", ex));
                }
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Extracts the entry of the distribution archive into the temp folder and returns the
        /// extracted file's path; null when the archive has no such entry or the entry would be
        /// written outside the temp folder.
        /// </summary>
        public static string ExtractHelpFile(string distributionArchivePath, string entryPath)
        {
            // ZipFile.Read throws if the base path is not a readable archive; the exception
            // propagates to InvokeExampleProjectHelp, which reports it.
            using (ZipFile zip = ZipFile.Read(distributionArchivePath))
            {
                ZipEntry entryToExtract = zip[entryPath];
                // This temp folder is the extraction destination. Extract keeps the entry's
                // relative folders beneath it, which is why helpFilePath is built by combining the
                // same folder with the entry path.
                string directoryPathInArchive = Path.GetTempPath();
                string helpFilePath = Path.GetFullPath(Path.Combine(directoryPathInArchive, entryPath));
                // Both the requested path and the entry's own file name must resolve under the
                // temp folder, so entries containing ".." or rooted paths are not written.
                if (entryToExtract != null && IsWithinDirectory(directoryPathInArchive, helpFilePath)
                    && IsWithinDirectory(directoryPathInArchive, Path.GetFullPath(Path.Combine(directoryPathInArchive, entryToExtract.FileName))))
                {
                    // Overwrites any copy left by an earlier invocation, so repeated calls reuse
                    // the same temp path.
                    entryToExtract.Extract(directoryPathInArchive, ExtractExistingFileAction.OverwriteSilently);
                    return helpFilePath;
                }
            }
            return null;
        }

        public static void launchWebLink(string location)
        {   
            // Runs the IDE's View.WebBrowser command with the location wrapped in quotes so it is
            // passed as one argument. If the DTE service is unavailable, nothing happens.
            string commandName = "View.WebBrowser";
            string param = "\"" + location + "\"";
            EnvDTE.DTE Dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (Dte != null)
            { Dte.ExecuteCommand(commandName, param); }
            
        }

        /// <summary>
        /// IsWithinDirectory
        /// </summary>
        private static bool IsWithinDirectory(string baseDirectory, string fullPath)
        {
            // The trailing separator keeps sibling folders that share a prefix from matching. With
            // base C:\Temp, the path C:\TempOther\x.html fails because it does not start with
            // C:\Temp\.
            string basePath = Path.GetFullPath(baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            // The comparison is ordinal and ignores case, as Windows paths do. Both callers pass a
            // path already normalized with Path.GetFullPath.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// IsValidHtttpUrl
        /// </summary>
        private static bool IsValidHtttpUrl(string url)
        {
            try
            {
                Uri result;
                // TryCreate leaves result null when parsing fails, so relative or malformed
                // strings yield false; the catch also returns false if parsing throws.
                Uri.TryCreate(url, UriKind.Absolute, out result);
                return result != null && (result.Scheme == Uri.UriSchemeHttp || result.Scheme == Uri.UriSchemeHttps);
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        
        /// <summary>
        /// GetExampleProjectExtensionDirectory
        /// </summary>
        private static string GetExampleProjectExtensionDirectory(EnvDTE.Project project)
        {
            try
            {
                if (project != null)
                {
                    // Resolves the distribution through the content id in the project's framework
                    // config. A missing config, missing project info, missing distribution or any
                    // exception yields an empty string, which the caller treats as having no
                    // archive.
                    var frameworkConfig = project.GetProjectFrameworkConfig();
                    if (frameworkConfig != null && frameworkConfig.ProjectInfo != null)
                    {
                        AsfDistribution asfDist = project.GetAsfDistribution(frameworkConfig.ProjectInfo.ContentId);
                        if (asfDist != null)
                        {
                            return asfDist.BasePath;
                        }
                    }
                }
            }
            catch (Exception) { ;}

            return String.Empty;
        }
       
    }
}
