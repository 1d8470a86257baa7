/*
 * Copies the license file named in the FDK manifest into the VSIX contents directory. The source
 * is looked up beside the manifest under only the last segment of the License path. Failures are
 * added to the error list and thrown again.
 */
using Fdk.Common;
using System;
using System.IO;
using System.Linq;

namespace Fdk.VsixGenerator.PrepareDir.PrepareMetaData
{
    public class PrepareLicense : PrepareMetaData
    {
        public PrepareLicense(string vsixContentsDirectory, string fdkManifestFilePath)
            : base(vsixContentsDirectory, fdkManifestFilePath)
        {
        }

        public override void Create()
        {
            try
            {
                Log(Resource.CopyLicenceFile);

                // MetaFileName is set on each call from the manifest, so it reflects the latest
                // License value.
                MetaFileName = GetFileName(GetFdkManifestInfo().License);
                if(!string.IsNullOrEmpty(MetaFileName))
                {
                    // Only the bare file name is used: License "docs/LICENSE.txt" is read from the
                    // manifest's own folder as LICENSE.txt, not from docs.
                    var src = Path.Combine(Path.GetDirectoryName(FdkManifestFilePath), MetaFileName);
                    if (File.Exists(src))
                            {
                        FileSystemHelper.CopyFile(src, Path.Combine(VsixContentsDirectory, MetaFileName));
                        Log(String.Format("Copied {0} to {1}", src, Path.Combine(VsixContentsDirectory, MetaFileName)));
                            }
                            else
                            {
                        throw new FileNotFoundException(String.Format("The file {0} doesn't exist", MetaFileName));
                            }
                        }
                    }
            catch (Exception e)
                    {
                var message = String.Format(Resource.FailedToCopyLicenceFile, e.Message);
                AddToErrorlist(message, string.Empty);
                throw new Exception(message);
                    }
                }

        /// <summary>
        /// Normalizes backslashes to slashes and takes the last non-empty segment. For example,
        /// "a\\b\\lic.txt" gives "lic.txt". An empty string gives null, and then Create copies
        /// nothing.
        /// </summary>
        private static string GetFileName(string item)
                {
            return item.Replace("\\", "/").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            }
        }
}
