/*
 * Defines placeholder tokens, each a name between dollar signs, that are replaced with real values
 * in XML templates; FdkManifestWriter uses several as keys.
 */
using System;

namespace Fdk.Common.Globals
{
    /// <summary>
    /// Extension XML content, used to create EXIP .xml
    /// </summary>
    public class ExtensionXml
    {
        public const string Uuid = "$uuid$";
        public const string FullName = "$FullName$";
        /// <summary>
        /// Same text as AsfManifest.ShortName, as are Author, Org and Version.
        /// </summary>
        public const string ShortName = "$ShortName$";
        public const string Author = "$Author$";
        public const string Org = "$Org$";
        public const string Version = "$Version$";

        public const string PreviewImage = "$PreviewImage$";
        public const string GettingStartedGuide = "$GettingStartedGuide$";
        public const string Icon = "$Icon$";
        public const string MoreInfoUrl = "$MoreInfoUrl$";
        public const string License = "$License$";

        // XML names (exip.xml)
        public const string Dependencies = "$Dependencies$";
    }
}
