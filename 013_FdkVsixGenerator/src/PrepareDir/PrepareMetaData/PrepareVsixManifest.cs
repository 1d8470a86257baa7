/*
 * Produces extension.vsixmanifest in the VSIX contents directory by running an XSLT stylesheet,
 * embedded in the assembly that defines Globals, over the FDK manifest file. Inner failures are
 * rewrapped with a prefix, then added to the error list and thrown again by Create.
 */
using Fdk.Common;
using System;
using System.IO;
using System.Reflection;

namespace Fdk.VsixGenerator.PrepareDir.PrepareMetaData
{
    public class PrepareVsixManifest : PrepareMetaData
    {
        public PrepareVsixManifest(string vsixContentsDirectory, string fdkManifestFilePath)
            : base(vsixContentsDirectory, fdkManifestFilePath)
        {
            MetaFileName = "extension.vsixmanifest";
        }

        /// <summary>
        /// Each access opens a new resource stream, which the caller must dispose.
        /// </summary>
        private static Stream VsixManifestTemplateContentStream
        {
            get
            {
                var a = Assembly.GetAssembly(typeof(Fdk.Common.Globals.Globals));
                return a.GetManifestResourceStream("Fdk.Common.Resources.extension.vsixmanifest.xslt");
            }
        }

        #region Public Methods

        public override void Create()
        {
            try
            {
                CreateVsixManifestFile();
            }
            catch (Exception e)
            {
                AddToErrorlist(e.Message, string.Empty);
                // Only the message travels on; the original exception's stack and type are not
                // kept.
                throw new Exception(e.Message);
            }
        }

        #endregion

        #region Private Methods

        private void CreateVsixManifestFile()
        {
            try
            {
                var strVsixManifestFlName = Path.Combine(VsixContentsDirectory, MetaFileName);

                Log(string.Format(Resource.CreatingExtensionVsixmanifestFile, strVsixManifestFlName));

                using (var templateStream = VsixManifestTemplateContentStream)
                {
                    // The using block disposes the stylesheet stream once the transform has
                    // finished or has failed.
                    XsltTransform.TransformAndCreateXml(FdkManifestFilePath, templateStream, strVsixManifestFlName);
                }
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Failed to create extension.vsixmanifest file : {0}", e.Message));
            }
        }

        #endregion
    }
}
