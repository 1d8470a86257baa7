/*
 * Writes an asf.xml file built from an embedded template into the model's AsfXmlPath folder and
 * adds it to the project with build action None. Execute creates the directory if it is missing
 * and fills the template's tokens from the contributor model. It copies the resulting stream to
 * disk, then walks the path below the project directory to reach the project folder that receives
 * the item. The model must be an AsfExampleProjectContributor, since the token values are read
 * through that cast.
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
    public class AddAsfXmlProjectItemActionExecutor : FdkProjectActionExecutor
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
            // Backslashes become forward slashes so the path can be compared with solutionDirPath
            // and split on '/' below.
            string fileName = Path.Combine(_fdkProjectModel.AsfXmlPath, "asf.xml").Replace("\\", "/");

            string solutionDirPath = Path.GetDirectoryName(project.FullName).Replace("\\", "/") + "/";

            string directory = Path.GetDirectoryName(fileName);
            if (directory != null)
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }

            using (Stream content = GetAsfXmlContent())
            {
                CopyFile(content, fileName);
            }

            // Lowercasing both sides and removing the project directory leaves the relative path.
            // For a project in C:/Work/Demo and an AsfXmlPath of C:\Work\Demo\config, the parts
            // are "config" and "asf.xml". Every part but the last is a folder, so the folder names
            // added to the project are lowercase.
            var pathParts = fileName.ToLower().Replace(solutionDirPath.ToLower(), "").Split(new[] { '/' },
                StringSplitOptions.RemoveEmptyEntries);
            bool folderCreated = false;
            if (pathParts.Length > 1)
            {
                for (int i = 0; i < pathParts.Length - 1; i++)
                {
                    // Each folder's ProjectItems becomes the collection that the next folder, and
                    // finally the file, is added to.
                    pis = pathParts[i].CreateFolder(pis, out folderCreated).ProjectItems;
                }
            }

            SetBuildAction(pis.AddFromFile(fileName), BuildAction.None);
        }

        private Dictionary<string, string> GetAsfXmlDictionary()
        {
            return new Dictionary<string, string>
            {
                ["$id$"] = AsfExampleProjectContributor.UniqueId,
                ["$boardid$"] = AsfExampleProjectContributor.BoardId,
                ["$caption$"] = AsfExampleProjectContributor.Caption,
                ["$description$"] = AsfExampleProjectContributor.Description
            };
        }

        /// <summary>
        /// Returns null when the resource is missing. Passing null to CopyFile then throws, and that
        /// exception stops the creator and reaches its caller.
        /// </summary>
        private Stream GetAsfXmlContent()
        {
            var stream = typeof(Common.Globals.Globals).Assembly.GetManifestResourceStream("Fdk.Common.Resources.asfxmltemplate.xml");
            if (stream == null)
            {
                return null;
            }

            string content;
            using (var reader = new StreamReader(stream))
            {
                content = reader.ReadToEnd();
            }

             FdkTokenProcessor.PerformReplacementsInProjectFile(GetAsfXmlDictionary(), ref content);

            // The writer leaves its MemoryStream open, so the stream can be rewound and read.
            var streamRes = new MemoryStream();
            using (var sw = new StreamWriter(streamRes, new System.Text.UTF8Encoding(false), 1024, true))
            {
                sw.Write(content);
                sw.Flush();
            }

            // The rewind is required because the writes left the position at the end, and CopyTo
            // in CopyFile would then copy nothing.
            streamRes.Position = 0;
            return streamRes;
        }
    }
}
