/*
 * Copies the manifest's Icon and PreviewImage files into the VSIX contents directory. Each one is
 * read from an "Image" folder beside the FDK manifest and written under the same relative name. An
 * empty entry is skipped. A missing file stops the copy and is reported through the error list.
 */
using Fdk.Common;
using System;
using System.Collections.Generic;
using System.IO;

namespace Fdk.VsixGenerator.PrepareDir.PrepareMetaData
{
    public class PrepareIconsAndImages : PrepareMetaData
    {
        public PrepareIconsAndImages(string vsixContentsDirectory, string fdkManifestFilePath)
            : base(vsixContentsDirectory, fdkManifestFilePath)
        {
        }

        public override void Create()
        {
            try
            {
                Log("Copying Icons/Images to Output Directory");
                var fdkManifestInfo = GetFdkManifestInfo();
                var list = new List<string>();
                list.Add(fdkManifestInfo.Icon);
                list.Add(fdkManifestInfo.PreviewImage);
                foreach (var item in list)
                {
                    if (!String.IsNullOrEmpty(item))
                    {
                        // Example: manifest at C:\p\fdk.xml with Icon "icon.png" reads
                        // C:\p\Image\icon.png and writes contents\icon.png.
                        var filepath = Path.Combine(Path.GetDirectoryName(FdkManifestFilePath), "Image", item);
                        if (File.Exists(filepath))
                        {
                            FileSystemHelper.CopyFile(filepath, Path.Combine(VsixContentsDirectory, item));
                        }
                        else
                        {
                            // Throwing here skips any image not yet copied, because the catch
                            // below ends Create.
                            throw new FileNotFoundException(String.Format("The file {0} doesn't exist", filepath));
                        }
                    }
                }

            }

            catch (Exception e)
            {
                var message = String.Format("Failed to copy Icon files to output directory : {0}", e.Message);
                AddToErrorlist(message, string.Empty);
                throw new Exception(message);
            }
        }
    }
}
