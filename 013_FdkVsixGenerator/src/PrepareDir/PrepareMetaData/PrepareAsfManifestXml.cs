namespace Fdk.VsixGenerator.PrepareDir.PrepareMetaData
{
    using Fdk.Common;
    using System;
    using System.IO;
    using System.Reflection;
    /// <summary>
    /// This class handles creation of Asf manifest xml
    /// </summary>
    public class PrepareAsfManifestXml : PrepareMetaData
    {
        /// <summary>
        /// The output file name; the XSLT template is a different embedded resource.
        /// </summary>
        private const string AsfManifestXsltResourceName = "asf-manifest.xml";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsixContentsDirectory">Contents directory in vsix</param>
        /// <param name="fdkManifestFilePath">Fdk manifest xml path</param>
        public PrepareAsfManifestXml(string vsixContentsDirectory, string fdkManifestFilePath)
            : base(vsixContentsDirectory, fdkManifestFilePath)
        {
            MetaFileName = AsfManifestXsltResourceName;
        }

        /// <summary>
        /// Call this method to create AsfManifest Xml in the VSIX.
        /// </summary>
        public override void Create()
        {
            try
            {
                CreateAsfManifestXml();
            }
            catch (Exception ex)
            {
                var msg = string.Format(Resource.FailedAsfManifestXmlCreation, ex.Message);
                AddToErrorlist(msg, string.Empty);
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// Creates the Asf manifest xml from the FDK manifest file.
        /// </summary>
        private void CreateAsfManifestXml()
        {
            Log(string.Format(Resource.CreatingAsfManifestXml, Path.Combine(VsixContentsDirectory, MetaFileName)));
            // The template stream comes from Fdk.Common's embedded resources; if the resource is
            // missing the stream is null, and the transform fails.
            using(var ms= GetAsfManifestTemplateContentStream())
            {
                XsltTransform.TransformAndCreateXml(FdkManifestFilePath, ms, Path.Combine(VsixContentsDirectory, MetaFileName));
            }
        }

        /// <summary>
        /// Gets the AsfManifest template content stream.
        /// </summary>
        /// <returns>Xml stream</returns>
        private static Stream GetAsfManifestTemplateContentStream()
        {
            // The resource name must match the default namespace plus folder path of the embedded
            // file.
            return Assembly.GetAssembly(typeof(Common.Globals.Globals)).GetManifestResourceStream("Fdk.Common.Resources.asf-manifest.xslt");
        }
    }
}
