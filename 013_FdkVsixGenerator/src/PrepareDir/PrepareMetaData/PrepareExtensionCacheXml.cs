namespace Fdk.VsixGenerator.PrepareDir.PrepareMetaData
{
    using Teltarex.Studio.Services;
    using Asf.Service.Interface;
    using System;

    /// <summary>
    /// This class handles creation of content and example project cache xml
    /// </summary>
    public class PrepareExtensionCacheXml : PrepareMetaData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsixContentsDir">
        /// The 'VsixContents' directory in the project in package's source directory.
        /// </param>
        /// <param name="fdkManifestFilePath">
        /// The path for FDK manifest file for getting the FDK settings.
        /// </param>
        public  PrepareExtensionCacheXml(string vsixContentsDir, string fdkManifestFilePath)
            : base(vsixContentsDir, fdkManifestFilePath)
        {
        }

        /// <summary>
        /// The method calls DoSanityCheckForExtension and GenerateExtensionCacheXmls APIs
        /// from ASF_Service.Interface to do the sanity check and to create Content and
        /// example project cache xmls.
        /// </summary>
        public override void Create()
        {
            
            try
            {
                CreatedbXmlExampleProjectXml(VsixContentsDirectory);
            }
            catch (Exception ex)
            {
                AddToErrorlist(ex.Message, string.Empty);
                throw;
            }
        }

        /// <summary>
        /// This function does the sanity check and creates the Content and example project cache xml files.
        /// </summary>
        /// <param name="vsixContentsDirectory"> Temp directory for all distribution files.</param>
        private void CreatedbXmlExampleProjectXml(string vsixContentsDirectory)
        {
            Log(string.Format(Resource.CreatingContentAndExampleProjCache, vsixContentsDirectory));

            // When the service is unavailable, the step does nothing and reports no error, so the
            // cache xmls are silently left out.
            var asfService = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SAsfService)) as IAsfServiceEx;
            if (asfService != null)
            {
                try
                {
                    // Do the sanity check for extensions
                    var sanityCheckCollectionInList = asfService.DoSanityCheckForExtension(vsixContentsDirectory);
                    // The cache xmls are generated only after a clean sanity check, and every
                    // message is added as its own error before the step fails.
                    if (sanityCheckCollectionInList.Count != 0)
                    {
                        foreach (var sanityCheckString in sanityCheckCollectionInList)
                        {
                            AddToErrorlist(sanityCheckString, string.Empty);
                        }
                        throw new Exception(Resource.FailedSanityCheck);
                    }
                    asfService.GenerateExtensionCacheXmls(vsixContentsDirectory);
                }
                catch (Exception ex)
                {
                    // Wrapping means the Create handler records this message once more in addition
                    // to the per-item sanity errors.
                    throw new Exception(string.Format(Resource.FailedCreatingContentExampleProjCache, ex.Message));
                }
            }
        }
    }
}
