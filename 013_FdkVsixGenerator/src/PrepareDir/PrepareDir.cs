namespace Fdk.VsixGenerator.PrepareDir
{
    using Fdk.Common.FdkManifest;
    using Fdk.Common.OutputLogger;
    using Fdk.MetaGenerator;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using System;
    using System.Windows.Threading;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Base class for AsfXml, source files, libraries and metadata preparation.
    /// Defines the common methods and properties.
    /// </summary>
    public abstract class PrepareDir
    {
        /// <summary>
        /// VSIX contents directory.
        /// </summary>
        public string VsixContentsDirectory { get; private set; }

        /// <summary>
        /// Error List.
        /// </summary>
        public List<ErrorTask> Errorlist { get; set; }

        public string FdkManifestFilePath { get; private set; }

        /// <summary>
        /// Not read in the base packaging flow, which uses exceptions and Errorlist instead.
        /// </summary>
        public bool IsFatalError = false;

        protected PrepareDir(string vsixContentsDir, string fdkManifestFilePath)
        {
            VsixContentsDirectory = vsixContentsDir;

            FdkManifestFilePath = fdkManifestFilePath;
        }

        /// <summary>
        /// This abstract method creates the contents for the VSIX in the VSIX contents directory.
        /// </summary>
        public abstract void Create();

        /// <summary>
        /// Deletes the File.
        /// </summary>
        /// <param name="fullPathToFile">
        /// The full Path To File.
        /// </param>
        public void DeleteFile(string fullPathToFile)
        {
            // The attributes are cleared before deleting, because File.Delete fails on read-only
            // files.
            if (File.Exists(fullPathToFile))
            {
                File.SetAttributes(fullPathToFile, FileAttributes.Normal);
                File.Delete(fullPathToFile);
            }
        }

        /// <summary>
        /// Logs the information to output logger for Fdk packaging.
        /// </summary>
        /// <param name="message">
        /// The string message to be logged.
        /// </param>
        public void Log(string message)
        {
            FdkPackageOutputLogger.Log(message);
        }

        /// <summary>
        /// Adds error to error list
        /// </summary>
        /// <param name="errorMsg">Error msg</param>
        /// <param name="filePath">File associated with the error</param>
        /// <param name="project">The task associated with</param>
        protected void AddToErrorlist(string errorMsg, string filePath, IEnvDteProject project = null)
        {
            // The list is created lazily, so Errorlist stays null for steps that recorded nothing;
            // UpdateErrorTasks allows for that.
            if (Errorlist == null)
            {
                Errorlist = new List<ErrorTask>();
            }

            ErrorTask errorTask = new ErrorTask
            {
                Text = errorMsg,
                ErrorCategory = TaskErrorCategory.Error,
                Document = !string.IsNullOrEmpty(filePath) ? filePath : string.Empty,
            };

            // When a project is given, the Error List entry is linked to that project's hierarchy.
            if (project != null)
            {
                errorTask.HierarchyItem = project.GetProjectHierarchy();
            }

            Errorlist.Add(errorTask);
        }

        /// <summary>
        /// Adds warning to error list
        /// </summary>
        /// <param name="errorMsg">Warning msg</param>
        /// <param name="filePath">File associated with the warning</param>
        /// <param name="project">The Project associated with</param>
        protected void AddToWarningList(string errorMsg, string filePath, IEnvDteProject project = null)
        {
            if (Errorlist == null)
            {
                Errorlist = new List<ErrorTask>();
            }

            var errorTask = new ErrorTask
            {
                Text = errorMsg,
                ErrorCategory = TaskErrorCategory.Warning,
                Document = !string.IsNullOrEmpty(filePath) ? filePath : string.Empty,
            };

            if (project != null)
            {
                errorTask.HierarchyItem = project.GetProjectHierarchy();
            }

            if (Errorlist != null)
                Errorlist.Add(errorTask);
        }

        /// <summary>
        /// Utility function to read Fdk manifest information like Targetdevices and projects.
        /// </summary>
        /// <returns>
        /// The <see cref="FdkManifestInfo"/>.
        /// </returns>
        protected FdkManifestInfo GetFdkManifestInfo()
        {
            FdkManifestInfo fdkManifestInfo = null;
            // Returns null when the manifest file is missing, and callers must allow for that.
            if (File.Exists(FdkManifestFilePath))
            {
                fdkManifestInfo = FdkManifestReader.Read(FdkManifestFilePath);
            }

            return fdkManifestInfo;
        }

        /// <summary>
        /// Write the contents of string to a file.
        /// </summary>
        /// <param name="srcContent">
        /// Contents in string.
        /// </param>
        /// <param name="dstFileName">
        /// Target file where the contents are written.
        /// </param>
        protected void WriteFile(string srcContent, string dstFileName)
        {
            // StreamWriter overwrites any existing file, and WriteLine adds a trailing newline
            // after the content.
            using (var sw = new StreamWriter(dstFileName))
            {
                sw.WriteLine(srcContent);
            }
        }

        public string GetProjectItem(EnvDTE.Project project, string fileName)
        {
            foreach (var item in Common.ProjectUtilities.PopulateSourceFilesInProject(project).ProjectItems.Keys)
            {
                var itemFileName = Path.GetFileName(item);
                // Compares file names only, case-sensitively, and returns the first match; items
                // in other folders with the same name are not told apart.
                if (itemFileName != null && itemFileName.Equals(fileName))
                    return item;
            }

            return string.Empty;
        }

        public object ExecuteOnMainThread(Delegate method, DispatcherPriority priority, params object[] args)
        {
            // Runs the delegate synchronously on the application's UI dispatcher and blocks until
            // it finishes; exceptions thrown in it surface here.
            return System.Windows.Application.Current.Dispatcher.Invoke(method, priority, args);
        }
    }
}
