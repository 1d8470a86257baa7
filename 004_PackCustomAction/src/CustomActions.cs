/*
 * Windows Installer custom actions for pack packages. ExtractContent derives a .7z path from the
 * running MSI's own path and unpacks that archive into the MSI's folder through UnzipArchive,
 * which loads 7z.dll from the custom action assembly's folder. The install and uninstall actions
 * read STUDIODIR and LOGFILE from the session and use RunProcess to run the pack manager CLI,
 * which rebuilds the pack repository cache. The install action then also runs the studio install
 * agent. Both helpers log their exceptions and return -1 instead of throwing, and each action
 * turns the outcomes into an ActionResult.
 */
using Microsoft.Deployment.WindowsInstaller;
using SevenZip;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

/* 
 * For new pack installer 
 */
namespace PackCustomAction
{
    /// <summary>
    /// Every member is static and holds no state; all context comes from the Session passed in by
    /// the installer.
    /// </summary>
    public class CustomActions
    {
        /* 
         * ExtractContent is called after installation of MSI packages
         * For both runtime and devel packs, the content is contained in a .7z file named after the MSI package
         * Extract contents of .7z to the folder of the MSI package
         */
        [CustomAction]
        public static ActionResult ExtractContent(Session session)
        {
            try
            {
                session.Log("Extract content of packs");
                // OriginalDatabase is the path of the MSI being run, and the archive must sit
                // beside it with the same base name: D:\x\Pack.msi gives D:\x\Pack.7z, extracted
                // into D:\x.
                string originalDatabase = session["OriginalDatabase"];
                string studioContentDir = Path.GetDirectoryName(originalDatabase);
                string studioContentFileName = Path.GetFileNameWithoutExtension(originalDatabase) + ".7z";
                string studioContentFilePath = Path.Combine(studioContentDir, studioContentFileName);
                session.Log(String.Format("OriginalDatabase MSI variable is  {0}", originalDatabase));
                session.Log(String.Format("StudioContentDir='{0}',StudioContentFilePath='{1}'", studioContentDir, studioContentFilePath));
                // A missing archive fails the action rather than extracting nothing, so the
                // installer reports the problem.
                if (!File.Exists(studioContentFilePath))
                {
                    session.Log(string.Format("Expected {0}, but missing. Did your installation succeeded?", studioContentFilePath));
                    return ActionResult.Failure;
                }
                // UnzipArchive returns 0 on success and -1 after logging any exception, so a
                // nonzero code here means extraction threw.
                int unzipPacksExitCode = UnzipArchive(studioContentFilePath, studioContentDir, session);
                if (unzipPacksExitCode != 0)
                {
                    session.Log(String.Format("Error code for running {0} with argument -y is {1} ", studioContentFilePath, unzipPacksExitCode));
                    return ActionResult.Failure;
                }
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // Any exception, such as from the Path calls, is logged and turned into Failure
                // instead of reaching the installer.
                session.Log("ERROR while running custom action {0}", ex.ToString());
                return ActionResult.Failure;
            }
        }
        /* 
        * PerformPacksInstallActions is called after installation of MSI packages
        * For both runtime and devel packs, we have to refresh the pack repository cache.
        * In addition, we call the StudioInstallAgent.exe /install to set up the studio
        */
        [CustomAction]
        public static ActionResult PerformPacksInstallActions(Session session)
        {
            try
            {
                session.Log("Begin PerformPacksInstallActions");
                // STUDIODIR is the studio install folder, and both tools are resolved relative to
                // it.
                string studioInstallDir = session["STUDIODIR"];
                string atPackCliExeName = @"atpackcli.exe";
                string atpackCliExePath = Path.Combine(studioInstallDir, "atpackmanager", atPackCliExeName);
                int exitCode = 0;
                // The tool's log goes beside the MSI log and is named after it, so a LOGFILE of
                // setup.log gives setup_InstallPacksResetCache.log. It is passed quoted after -t
                // so that a path with spaces stays one argument.
                string cacheRefreshLogFile = Path.Combine(Path.GetDirectoryName(session["LOGFILE"]), Path.GetFileNameWithoutExtension(session["LOGFILE"]) + "_InstallPacksResetCache.log");
                // Here a missing pack CLI fails the install, while the uninstall action just skips
                // the refresh.
                if (!File.Exists(atpackCliExePath))
                {
                    session.Log(string.Format("Expected {0} in path {1}, but missing. Did your installation succeeded?", atPackCliExeName, atpackCliExePath));
                    return ActionResult.Failure;
                }
                session.Log("Setting up pack repository cache using packManager");
                exitCode = RunProcess(atpackCliExePath, String.Format("-t \"{0}\"", cacheRefreshLogFile), session);
                // A nonzero exit from the cache refresh is only logged; the action still goes on
                // to run the install agent.
                if (exitCode != 0)
                {
                    session.Log(String.Format("Error code for running {0} with argument -t + {1} is {2} ", atpackCliExePath, cacheRefreshLogFile, exitCode));
                }
                session.Log("Running StudioInstallAgent.exe /install");
                string studioInstallAgentName = @"StudioInstallAgent.exe";
                string studioInstallAgentPath = Path.Combine(studioInstallDir, studioInstallAgentName);
                // A missing agent is logged with manual steps, and the action still returns
                // Success.
                if (!File.Exists(studioInstallAgentPath))
                {
                    session.Log(@"ERROR : Unable to find the studio install agent in path. Please run StudioInstallAgent.exe /install from a administrator command prompt to fix the issue. Expected Teltarex stuido in " + studioInstallAgentPath);
                    // We are not treating this error as error as the installer is not build as a admin proccess, might cause issue in some setup.
                    return ActionResult.Success;
                }
                // RunProcess gives -1 if the agent could not be started and the agent's own code
                // otherwise; any nonzero value is only logged, and the action still returns
                // Success.
                exitCode = RunProcess(studioInstallAgentPath, @"/install", session);
                if (exitCode != 0)
                {
                    session.Log("ERROR : Failed to setup with the command StudioInstallAgent.exe /install :  " + studioInstallAgentPath + " .Teltarex studio exited with error code " + exitCode + ".Please run StudioInstallAgent.exe /install from a administrator command prompt to fix the issue");
                }
            }
            catch (Exception ex)
            {
                session.Log("ERROR while running custom action {0}", ex.ToString());
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        /* 
        * PerformPacksUnInstallActions is called after packs uninstall
        * For both runtime and devel packs, we have to refresh the pack repository cache.
        */
        [CustomAction]
        public static ActionResult PerformPacksUnInstallActions(Session session)
        {
            try
            {
                session.Log("Begin PerformPacksUnInstallActions");
                string studioInstallDir = session["STUDIODIR"];
                string atPackCliExeName = @"atpackcli.exe";
                string atpackCliExePath = Path.Combine(studioInstallDir, "atpackmanager", atPackCliExeName);
                int exitCode = 0;
                string cacheRefreshLogFile = Path.Combine(Path.GetDirectoryName(session["LOGFILE"]), Path.GetFileNameWithoutExtension(session["LOGFILE"]) + "_UnInstallPacksResetCache.log");
                // A missing CLI is not an error on uninstall: the cache refresh is simply skipped.
                if (File.Exists(atpackCliExePath))
                {
                    session.Log("Regenerate pack repository cache using packManager after uninstall of packs");
                    exitCode = RunProcess(atpackCliExePath, string.Format("-t \"{0}\"", cacheRefreshLogFile), session);
                    if (exitCode != 0)
                    {
                        session.Log(string.Format("Error code for running {0} with argument -t + {1} is {2} ", atpackCliExePath, cacheRefreshLogFile, exitCode));
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so this action returns Success on every
                // path and cannot fail the uninstall.
                session.Log("ERROR while running custom action {0}", ex.ToString());
            }
            return ActionResult.Success;
        }
        /// <summary>
        /// Starts the executable with the given argument string, waits for it to exit and returns
        /// its exit code. A failure to start, or any other exception, is logged and reported as -1,
        /// which callers cannot tell apart from a tool that itself exits with -1.
        /// </summary>
        private static int RunProcess(string executable, string processParameters, Session session)
        {
            Process process = null;
            try
            {
                // UseShellExecute must be false to redirect output. Both streams are drained
                // while the child runs, so a child that fills a pipe buffer cannot block.
                var processStartInfo = new ProcessStartInfo(executable, processParameters)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                };

                using (process = new Process())
                {
                    process.StartInfo = processStartInfo;
                    process.Start();
                    // The asynchronous reads can only begin after Start, once the redirected
                    // streams exist, and must begin before the wait.
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    // WaitForExit with no argument blocks with no timeout, so the custom action
                    // lasts as long as the child runs.
                    process.WaitForExit();
                    // ExitCode is read inside the using block, before Dispose releases the
                    // process.
                    return process.ExitCode;
                }
            }
            catch (Exception ex)
            {
                session.Log(String.Format("Exception occured {0} \n StackTrace: {1}", ex.Message, ex.StackTrace));
                return -1;
            }
        }
        /// <summary>
        /// Extracts the whole archive into contentDir, logging each file with a millisecond
        /// timestamp. Returns 0 on success; any exception, including a missing or unloadable
        /// 7z.dll, is logged and returned as -1.
        /// </summary>
        private static int UnzipArchive(string archiveFilePath, string contentDir, Session session)
        {
            try
            {
                session.Log(String.Format("{0}: Started Extracting 7z file '{1}' to dir '{2}'", DateTime.Now.ToString("HH:mm:ss.fff"), archiveFilePath, contentDir));
                string customActionExecutingLibraryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                session.Log(String.Format("{0}: Custiom Action Executing library Path: {1} ", DateTime.Now.ToString("HH:mm:ss.fff"), customActionExecutingLibraryPath));
                // 7z.dll must sit beside the custom action assembly, and SetLibraryPath is called
                // before the extractor is created so that SevenZipSharp loads that native library.
                SevenZipBase.SetLibraryPath(Path.Combine(customActionExecutingLibraryPath, @"7z.dll"));
                using (var file = new SevenZipExtractor(archiveFilePath))
                {
                    // These three handlers only write timestamped lines to the MSI log; they do
                    // not change what is extracted.
                    file.FileExists += (sender, args) => session.Log(String.Format("{0}: Unzip file exists: {1}", DateTime.Now.ToString("HH:mm:ss.fff"), args.FileName));
                    file.FileExtractionFinished += (sender, args) => session.Log(String.Format("{0}: Unzip finished: {1}", DateTime.Now.ToString("HH:mm:ss.fff"), args.FileInfo.FileName));
                    file.FileExtractionStarted += (sender, args) => session.Log(String.Format("{0}: Unzip start: {1}", DateTime.Now.ToString("HH:mm:ss.fff"), args.FileInfo.FileName));
                    // Extracts every entry of the archive under contentDir; the using block
                    // releases the archive file afterwards.
                    file.ExtractArchive(contentDir);
                }
                session.Log(String.Format("{0}: Completed Extracting 7z file", DateTime.Now.ToString("HH:mm:ss.fff")));
                return 0; //Success
            }
            catch (Exception ex)
            {
                session.Log(String.Format("{0}: Error in extracting 7z file: Message:'{1}', StackTrace:'{2}'", DateTime.Now.ToString("HH:mm:ss.fff"), ex.Message, ex.StackTrace));
                return -1; //Failed
            }
        }

        /// <summary>
        /// Sends an ActionData message whose field 0 carries the text, which the installer UI can
        /// show as detail for the running action, and returns the installer's MessageResult. The
        /// Record is disposed once the message returns.
        /// </summary>
        public static MessageResult SetProgressText(Session session, string text)
        {
            using (Record record = new Record(0))
            {
                record.SetString(0, text);
                return session.Message(InstallMessage.ActionData, record);
            }
        }
    }
}
