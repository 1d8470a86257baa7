/*
 * Generates VSIX/extension.xdkmanifest in the project directory from an embedded template and adds
 * it to the project under a VSIX folder with build action None. GetManifestContent reads the
 * template and substitutes the tokens from ConstructFdkManifestTokens, which draws its values from
 * the contributor model. Execute then writes the result with the text overload of CopyFile. The
 * model must be an AsfExampleProjectContributor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EnvDTE;
using Fdk.Common;
using Fdk.DataProvider.DataModel;
using Microsoft.VisualStudio.Project;

namespace Fdk.ActionBase.ActionExecutors
{
    public class AddExtensionManifestActionExecutor: FdkProjectActionExecutor
    {
        private IFdkProject _fdkProjectModel;
        private AsfExampleProjectContributor AsfExampleProjectContributor => _fdkProjectModel as AsfExampleProjectContributor;

        public override void Execute(IFdkProject fdkProjectModel)
        {
            if (fdkProjectModel == null)
            {
                return;
            }

            _fdkProjectModel = fdkProjectModel;
            var project = fdkProjectModel.ProjectName.GetProject();
            if (project == null || string.IsNullOrEmpty(project.FullName))
            {
                return;
            }

            ProjectItems pis = project.ProjectItems;
            string solutionDirPath = Path.GetDirectoryName(project.FullName).Replace("\\", "/") + "/";
            // For a project file at C:/Work/Demo/Demo.cproj this gives
            // C:/Work/Demo/VSIX/extension.xdkmanifest.
            string fileName = Path.Combine(solutionDirPath, "VSIX", "extension.xdkmanifest").Replace("\\", "/");

            string directory = Path.GetDirectoryName(fileName);
            if (directory != null)
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }

            CopyFile(GetManifestContent(), fileName);

            // Removing the lowercased project directory leaves "vsix/extension.xdkmanifest", so
            // the loop runs once, for the folder "vsix", before the file is added.
            var pathParts = fileName.ToLower().Replace(solutionDirPath.ToLower(), "").Split(new[] {'/'},
                StringSplitOptions.RemoveEmptyEntries);
            bool folderCreated = false;
            if (pathParts.Length > 1)
            {
                for (int i = 0; i < pathParts.Length - 1; i++)
                {
                    pis = pathParts[i].CreateFolder(pis, out folderCreated).ProjectItems;
                }
            }

            SetBuildAction(pis.AddFromFile(fileName), BuildAction.None);
        }

        private string GetManifestContent()
        {
            var result = string.Empty;
            // A missing resource yields a null stream, and the StreamReader constructor then
            // throws ArgumentNullException, ending the step.
            using (var manifestContent = GetExtensionManifestXmlContent())
            {
                using (var sr = new StreamReader(manifestContent))
                {
                    result = sr.ReadToEnd();
                    // The replacement works on result in place through ref, so the returned string
                    // already holds the token values.
                    FdkTokenProcessor.PerformReplacementsInProjectFile(ConstructFdkManifestTokens(), ref result);
                }
            }
            return result;
        }

        private static Stream GetExtensionManifestXmlContent()
        {
            var stream = typeof(Common.Globals.Globals).Assembly.GetManifestResourceStream("Fdk.Common.Resources.extension.xdkmanifest.xml");
            return stream;
        }

        /// <summary>
        /// HelpUrl feeds both the getting-started and the more-info entries. License names the
        /// License.txt that AddLicenseFileActionExecutor writes into the same VSIX folder. AllUsers
        /// turns True or False into lowercase true or false.
        /// </summary>
        private Dictionary<string, string> ConstructFdkManifestTokens()
        {
            return new Dictionary<string, string>
            {
                {"$Identifier$", AsfExampleProjectContributor.UniqueId},
                {"$Name$", AsfExampleProjectContributor.Name},
                {"$Author$", AsfExampleProjectContributor.Author},
                {"$ShortName$", AsfExampleProjectContributor.ShortName},
                {"$Org$", AsfExampleProjectContributor.Org},
                {"$Version$", AsfExampleProjectContributor.Version},
                {"$GettingStartedGuide$", AsfExampleProjectContributor.HelpUrl},
                {"$Documentation$", string.Empty},
                {"$PreviewImage$", string.Empty},
                {"$Icon$", string.Empty},
                {"$MoreInfoUrl$", AsfExampleProjectContributor.HelpUrl},
                {"$Description$", AsfExampleProjectContributor.Description},
                {"$Technologies$", string.Empty},
                {"$Categories$", string.Empty},
                {"$Kits$", string.Empty},
                {"$License$", "License.txt"},
                {"$InstalledByMsi$", "false"},
                {"$AllUsers$", AsfExampleProjectContributor.AllUsers.ToString().ToLower()}
            };
        }
    }
}
