/*
 * Produces a manifest file from an FdkManifestInfo in three steps. It reads a template embedded in
 * the assembly that holds Globals. It replaces the template's $Token$ placeholders with the
 * object's values. It then writes the result to the path given to the constructor. Write runs
 * these steps in order on each call, and the output path is fixed for each writer instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fdk.Common.Globals;

namespace Fdk.Common.FdkManifest
{
    public class FdkManifestWriter
    {
        readonly string _fdkManifestFilePath;

        public FdkManifestWriter(string fdkManifestFilePath)
        {
            _fdkManifestFilePath = fdkManifestFilePath;
        }

        public void Write(FdkManifestInfo fdkManifestInfo)
        {
            string manifestContent = GetManifestContent(fdkManifestInfo);
            CopyFile(manifestContent, _fdkManifestFilePath);
        }

        private string GetManifestContent(FdkManifestInfo fdkManifestInfo)
        {
            string result = string.Empty;

            // If the resource name is not found, GetManifestResourceStream returns null and the
            // StreamReader constructor throws ArgumentNullException.
            using (Stream stream = GetExtensionManifestXmlContent())
            using (StreamReader reader = new StreamReader(stream))
            {
                result = reader.ReadToEnd();
                // The whole template is read first so the token processor can rewrite the string
                // through ref; the edited text is what Write saves.
                FdkTokenProcessor.PerformReplacementsInProjectFile(ConstructFdkManifestTokens(fdkManifestInfo), ref result);
            }
            return result;
        }

        private static Stream GetExtensionManifestXmlContent()
        {
            return typeof(Globals.Globals).Assembly.GetManifestResourceStream("Fdk.Common.Resources.extension.xdkmanifest.xml");
        }

        private static Dictionary<string, string> ConstructFdkManifestTokens(FdkManifestInfo fdkManifestInfo)
        {
            // Keys are the literal placeholders in the template, some taken from ExtensionXml
            // constants; with defaults, "$ShortName$" maps to "FP" and "$Name$" to "Firmware
            // Project".
            return new Dictionary<string, string>
            {
                { "$Identifier$", fdkManifestInfo.Id },
                { "$Name$", fdkManifestInfo.Name},
                { ExtensionXml.ShortName, fdkManifestInfo.ShortName},
                { ExtensionXml.Org, fdkManifestInfo.Org},
                { ExtensionXml.Author, fdkManifestInfo.Author},
                { ExtensionXml.Version, fdkManifestInfo.Version},
                { ExtensionXml.License, fdkManifestInfo.License},
                { ExtensionXml.GettingStartedGuide, fdkManifestInfo.GettingStartedGuide},
                { ExtensionXml.PreviewImage, fdkManifestInfo.PreviewImage},
                { ExtensionXml.Icon, fdkManifestInfo.Icon },
                { "$Technologies$", fdkManifestInfo.Technologies },
                { "$Categories$", fdkManifestInfo.Categories },
                { "$Kits$", fdkManifestInfo.Kits },
                { ExtensionXml.MoreInfoUrl, fdkManifestInfo.MoreInfoUrl},
                { "$Description$", fdkManifestInfo.Description},
                { "$InstalledByMsi$", fdkManifestInfo.InstalledByMsi },
                { "$Documentation$", fdkManifestInfo.Documentation },
                { "$AllUsers$", fdkManifestInfo.AllUsers }
            };
        }

        private static void CopyFile(string src, string dst)
        {
            // StreamWriter with a path creates or overwrites the file, and WriteLine appends a
            // line terminator after the content.
            using (StreamWriter oSW = new StreamWriter(dst))
            {
                oSW.WriteLine(src);
            }
        }

    }
}
