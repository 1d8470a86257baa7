namespace Fdk.VsixGenerator.PrepareDir.PrepareProjectData
{
    using Fdk.MetaGenerator;
    using System;
    using System.Windows.Threading;
    using System.IO;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    /// <summary>
    /// Class to handle AsfXml populating
    /// </summary>
    public class PrepareAsfXml : PrepareProjectData
    {
        private readonly string _metaFileName;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="vsixContentsDirectory">
        /// The destination for VSIX distribution files.
        /// </param>
        /// <param name="project">
        /// Represents metadata corresponding to an project.
        /// </param>
        /// <param name="fdkManifestFilePath">
        /// The path for FDK manifest file for getting the FDK settings
        /// </param>
        public PrepareAsfXml(string vsixContentsDirectory, IEnvDteProject project, string fdkManifestFilePath) : base(vsixContentsDirectory, project, fdkManifestFilePath)
        {
            _metaFileName = "asf.xml";
        }

        /// <summary>
        /// Creates the AsfXml file in the VSIX.
        /// </summary>
        public override void Create()
        {
            try 
            {
                Log(Resource.CreatingAsfXml);

                if (ProjectUtilities.GetAsfXmlAutoGenerationFlag())
                {
                    // The asf.xml content is built on the UI thread, because the prepare steps run
                    // on a background task when a dialog is shown.
                    ExecuteOnMainThread(new Action(() => CreateAsfManifestXml(VsixContentsDirectory)), DispatcherPriority.Background);
                }
                else
                {
                    Log(Resource.SkipAutogenAsfXml);
                }
            }
            catch (Exception ex)
            {
                // Records the error and then throws, so DoActions stops the remaining steps; an
                // error raised in CreateAsfManifestXml is recorded twice.
                var msg = string.Format("asf.xml Creation Failed : {0}", ex.Message);
                AddToErrorlist(msg, string.Empty, Project);
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// Creates the Asf.xml file in the given directory.
        /// </summary>
        /// <param name="vsixContentsDirectory">
        /// The directory in which the Asf.xml file is created.
        /// </param>
        private void CreateAsfManifestXml(string vsixContentsDirectory)
        {
            try
            {
                if (!Directory.Exists(vsixContentsDirectory))
                {
                    Directory.CreateDirectory(vsixContentsDirectory);
                }

                WriteFile(GetAsfXmlContent(), Path.Combine(vsixContentsDirectory, _metaFileName));
            }
            catch (Exception ex)
            {
                var msg = string.Format("asf.xml Creation Failed : {0}", ex.Message);

                AddToErrorlist(msg, string.Empty, Project);
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// Gets AsfXml content
        /// </summary>
        /// <returns>String content of the Asfxml</returns>
        private string GetAsfXmlContent()
        {
            return AsfXmlGenerator.GetAsfXmlString(Project);
        }
    }
}
