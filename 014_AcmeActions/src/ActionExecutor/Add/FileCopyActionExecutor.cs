/*
 * Copies one file into a fixed subfolder beside the project file. It then stores that copy's path,
 * relative to the project folder, in a named project property.
 */
using Acme.Actions.ActionInfo.Add;
using Acme.Utils;
using EnvDTE;
using System;
using System.IO;

namespace Acme.Actions.ActionExecutor.Add
{
    /// <summary>
    /// This is a generic action to copy template and other source code files into the project folders.
    /// </summary>
    public class FileCopyActionExecutor : ComponentActionExecutor
    {
        private readonly FileCopyActionInfo _FileCopyActionInfo;
        /// <summary>
        /// The name of the project property that receives the relative path of the copied file.
        /// </summary>
        private readonly string _projectProperty;

        public FileCopyActionExecutor(FileCopyActionInfo FileCopyActionInfo, string projectProperty)
        {
            _FileCopyActionInfo = FileCopyActionInfo;
            _projectProperty = projectProperty;
        }

        public override void Execute(Object project)
        {
            try
            {
                var projectHandle = project as Project;
                // Any object that is not a Project is skipped without an error.
                if (projectHandle != null)
                {
                    // For example, with the project at C:\p\a.proj, the folder is C:\p joined with
                    // Global.AcmeFolderName.
                    var destFolder = Path.Combine(Path.GetDirectoryName(projectHandle.FullName), Global.AcmeFolderName);
                    var destPath = Path.Combine(destFolder, _FileCopyActionInfo.FileName);

                    if (!Directory.Exists(destFolder))
                    {
                        Directory.CreateDirectory(destFolder);
                    }
                    // Copies from the source path in the action info to the new folder, keeping
                    // the file name given there.
                    CopyFile(_FileCopyActionInfo.FilePath, destPath);

                    //Keep the relative path for this file as Acme Path.
                    var acmePath = Path.Combine(Global.AcmeFolderName, _FileCopyActionInfo.FileName);
                    DteProjectUtils.SetPropertyValue(projectHandle, _projectProperty, acmePath);
                }
            }
            catch (Exception)
            {
                // The original exception is not kept; only the source path appears in the message.
                throw new Exception(string.Format("Failed to copy file {0} to project directory. Reconfiguration may not work", _FileCopyActionInfo.FilePath));
            }
        }
    }
}
