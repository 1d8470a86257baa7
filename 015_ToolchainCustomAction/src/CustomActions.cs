/*
 * Windows Installer custom action that unpacks a 7z archive stored beside the running MSI into
 * that MSI's own directory. ExtractContent finds the archive path through the OriginalDatabase
 * property and checks that the file exists. It then calls UnzipArchive and turns that method's 0
 * or -1 code into Success or Failure. Errors in both methods are caught and written to the session
 * log rather than thrown to the installer.
 */
namespace ToolchainCustomAction {
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using Microsoft.Deployment.WindowsInstaller;
    using SevenZip;

    public class CustomActions {
        [CustomAction]
        public static ActionResult ExtractContent(Session session) {
            try {
                session.Log("Extract content");
                var msiPath = session["OriginalDatabase"];
                var studioDir = Path.GetDirectoryName(msiPath);
                // The archive shares the MSI's base name, so C:\setup\Studio.msi leads to
                // C:\setup\Studio.7z in the same folder.
                var studioContentSevenzFile = Path.GetFileNameWithoutExtension(msiPath) + ".7z";
                var studioContentFilePath = Path.Combine(studioDir, studioContentSevenzFile);
                session.Log($"OriginalDatabase MSI variable is  {msiPath}");
                session.Log($"StudioContentDir='{studioDir}',StudioContentFilePath='{studioContentFilePath}'");

                if (!File.Exists(studioContentFilePath)) {
                    session.Log($"Expected {studioContentFilePath}, but missing. Did your installation succeeded?");
                    return ActionResult.Failure;
                }

                var result = UnzipArchive(studioContentFilePath, studioDir, session);
                // UnzipArchive only returns 0 or -1, and its own catch has already logged the
                // exception details.
                if (result != 0) {
                    session.Log($"Error code for running {studioContentFilePath} with argument -y is {result} ");
                    return ActionResult.Failure;
                }

                return ActionResult.Success;
            } catch (Exception ex) {
                // Catching here means any unexpected exception ends the action as Failure with its
                // text in the log.
                session.Log("ERROR while running custom action {0}", ex.ToString());
                return ActionResult.Failure;
            }
        } //eof method

        
        static int UnzipArchive(string archiveFilePath, string contentDir, Session session) {
            try {
                session.Log($"{DateTime.Now.ToString("HH:mm:ss.fff")}: Started Extracting 7z file '{archiveFilePath}' to dir '{contentDir}'"); 
                // get the location of the current assembly
                string location = Assembly.GetExecutingAssembly().Location;
                // get the directory of the current location
                string executingAssemblyDirectory = Path.GetDirectoryName(location);
                session.Log($"{DateTime.Now.ToString("HH:mm:ss.fff")}: Custiom Action Executing library Path: {executingAssemblyDirectory} ");
                // combine our sibling dll for 7z api with the location
                string pathToDependentDll = Path.Combine(executingAssemblyDirectory, "7z.dll");
                // set the dependency for 7z
                SevenZipCompressor.SetLibraryPath(pathToDependentDll);

                // The using block disposes the extractor after extraction, which releases the
                // archive file.
                using (var sz = new SevenZipExtractor(archiveFilePath))
                    sz.ExtractArchive(contentDir);
                session.Log($"{DateTime.Now.ToString("HH:mm:ss.fff")}: Completed Extracting 7z file");
                return 0;
            } catch (Exception ex) {
                session.Log($"{DateTime.Now.ToString("HH:mm:ss.fff")}: Error in extracting 7z file: Message:'{ex.Message}', StackTrace:'{ex.StackTrace}'");
                return -1;
            }
        }//eof method

    } //eof class
} //eof namespace
