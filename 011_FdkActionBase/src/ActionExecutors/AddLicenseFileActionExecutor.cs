/*
 * Adds a License.txt under a VSIX folder of the project directory with build action None, using
 * the same directory creation and folder walk as the manifest step. GetLicenseContent returns an
 * empty MemoryStream, so the file written is empty, and FileMode.Create in CopyFile truncates any
 * earlier license file.
 */
using System;
using System.IO;
using EnvDTE;
using Fdk.Common;
using Fdk.DataProvider.DataModel;
using Microsoft.VisualStudio.Project;

namespace Fdk.ActionBase.ActionExecutors
{
    public class AddLicenseFileActionExecutor: FdkProjectActionExecutor
    {
        public override void Execute(IFdkProject fdkProjectModel)
        {
            if (fdkProjectModel == null)
            {
                return;
            }

            var project = fdkProjectModel.ProjectName.GetProject();
            if (project == null || string.IsNullOrEmpty(project.FullName))
            {
                return;
            }

            ProjectItems pis = project.ProjectItems;
            string solutionDirPath = Path.GetDirectoryName(project.FullName).Replace("\\", "/") + "/";
            string fileName = Path.Combine(solutionDirPath, "VSIX", "License.txt").Replace("\\", "/");

            string directory = Path.GetDirectoryName(fileName);
            if (directory != null)
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }

            using (Stream content = GetLicenseContent())
            {
                CopyFile(content, fileName);
            }

            // Lowercasing gives the parts "vsix" and "license.txt". Only "vsix" is used as a
            // folder, while AddFromFile receives the original-case path.
            var pathParts = fileName.ToLower().Replace(solutionDirPath.ToLower(), "").Split(new[] { '/' },
                StringSplitOptions.RemoveEmptyEntries);
            bool folderCreated = false;
            if (pathParts.Length > 1)
            {
                for (int i = 0; i < pathParts.Length - 1; i++)
                {
                    pis = pathParts[i].CreateFolder(pis, out folderCreated).ProjectItems;
                }
            }

            // SetBuildAction leaves the item unchanged if it has no BuildAction property.
            SetBuildAction(pis.AddFromFile(fileName), BuildAction.None);
        }

        private static Stream GetLicenseContent()
        {
            return new MemoryStream();
        }
    }
}
