/*
 * Packs the VSIX contents directory into vsixcontents.zip inside that same directory, then deletes
 * what it packed. Metadata files and the manifest's license, icon and preview image are on an
 * ignore list. These stay loose beside the zip and are never added to it. Create must build the
 * ignore list before zipping, because both zipping and cleanup filter with it.
 */
using Fdk.Common;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;

namespace Fdk.VsixGenerator.PrepareDir.PrepareMetaData
{
    public class PrepareZipPackage : PrepareDir
    {
        private readonly string _vsixZipFilePath;

        /// <summary>
        /// Holds lower-cased file names. The checks below compare against each file's lower-cased
        /// name, so matching ignores case.
        /// </summary>
        private List<string> _ignoreFileList = new List<string>();

        public PrepareZipPackage(string vsixContentsDir, string fdkManifestFilePath)
            : base(vsixContentsDir, fdkManifestFilePath)
        {
            _vsixZipFilePath = Path.Combine(VsixContentsDirectory, "vsixcontents.zip");
        }

        public override void Create()
        {
            try
            {
                Log(String.Format("Creating {0} in the output directory", "vsixcontents.zip"));
                // Must run before GenerateZipPackage and DeleteSrcFiles, which both read
                // _ignoreFileList.
                SetIgnoreFileList();
                GenerateZipPackage();
                DeleteSrcFiles();
            }
            catch (Exception e)
            {
                var message = String.Format("{0} Creation Failed : {1}", "vsixcontents.zip", e.Message);
                AddToErrorlist(message, string.Empty);
                throw new Exception(message);
            }
        }

        private void SetIgnoreFileList()
        {
            _ignoreFileList = GetIgnoreFileList();
        }

        /// <summary>
        /// Example: with extension.xml, foo.dll and lib\ present, foo.dll and lib\ are deleted,
        /// while extension.xml and vsixcontents.zip stay. Every subfolder is removed because all of
        /// them went into the zip.
        /// </summary>
        private void DeleteSrcFiles()
        {
            if (Directory.Exists(VsixContentsDirectory))
            {
                var files = Directory.GetFiles(VsixContentsDirectory);
                var folders = Directory.GetDirectories(VsixContentsDirectory);
                foreach (var file in files)
                {
                    var fileName = Path.GetFileName(file);
                    if (fileName != null && (!_ignoreFileList.Contains(fileName.ToLower())))
                    {
                        DeleteFile(file);
                    }
                }
                foreach (var folder in folders)
                {
                    FileSystemHelper.DirectoryDelete(folder);
                }
            }
        }

        /// <summary>
        /// Each subfolder is stored at the archive root under its own name. Top-level files that
        /// are not ignored are added at the root. The file list is taken before the first save, and
        /// vsixcontents.zip is ignored anyway, so the zip is never added to itself.
        /// </summary>
        private void GenerateZipPackage()
        {
            try
            {
                // Deleting the old zip first means the ZipFile opened on this path starts empty
                // and does not add to the previous package.
                DeleteFile(_vsixZipFilePath);
                using (var zip = new ZipFile(_vsixZipFilePath))
                {
                    if (Directory.Exists(VsixContentsDirectory))
                    {
                        string[] files = Directory.GetFiles(VsixContentsDirectory);
                        var folders = Directory.GetDirectories(VsixContentsDirectory);
                        foreach (var folder in folders)
                        {
                            var foldername = Path.GetFileName(folder);
                            zip.AddDirectory(folder, foldername);
                        }
                        // Saved once after the folders and again after the files. The second save
                        // writes the complete archive.
                        zip.Save();


                        foreach (var file in files)
                        {
                            var fileName = Path.GetFileName(file);
                            if (fileName != null && (!_ignoreFileList.Contains(fileName.ToLower())))
                            {
                                zip.AddFile(file, "");
                            }
                        }
                        zip.Save();
                    }
                    else
                    {
                        throw new Exception(String.Format("{0} doesn't exists", VsixContentsDirectory));
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Failed to generate Zip file {0}", e.Message));
            }
        }

        /// <summary>
        /// The fixed names are the generated metadata files and the zip itself. The manifest's
        /// License, Icon and PreviewImage values are lower-cased as given, including any path they
        /// contain.
        /// </summary>
        private List<string> GetIgnoreFileList()
        {
            var manifest = GetFdkManifestInfo();
            var list = new List<string>
            {
                "asf-manifest.xml",
                "extension.vsixmanifest",
                "extension.xml",
                "content.xml.cache",
                "exampleprojects.xml",
                "vsixcontents.zip",
                manifest.License.ToLower(),
                manifest.Icon.ToLower(),
                manifest.PreviewImage.ToLower(),
            };

            // asf.xml stays outside the zip only when auto-generation is on, matching the
            // post-package steps that relink it.
            if (Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities.ProjectUtilities.GetAsfXmlAutoGenerationFlag())
            {
                list.Add("asf.xml");
            }
            return list;
        }
    }
}
