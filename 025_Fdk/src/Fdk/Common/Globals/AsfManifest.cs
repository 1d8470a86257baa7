using System;

namespace Fdk.Common.Globals
{
    /// <summary>
    /// Asf Manifest information that is used to creation Asf Manifest file.
    /// </summary>
    /// <remarks>
    /// Although these tokens are not used in .fdkmanifest, we opted to keep it here to unify the readability of use tokens.
    /// </remarks>
    public class AsfManifest
    {
        /// <summary>
        /// These tokens are replaced literally in the template text. The $ delimiters keep them
        /// from matching ordinary text.
        /// </summary>
        public const string Identifier = "$AsfManifestTemplateId$";
        public const string Description = "$Description$";
        public const string Author = "$Author$";
        public const string Org = "$Org$";
        public const string Name = "$Name$";
        public const string ShortName = "$ShortName$";
        public const string FollowFolderStructure = "$FollowFolderStructure$";
        public const string Version = "$Version$";
        public const string AsfVersion = "$AsfVersion$";
        public const string HelpUrL = "$HelpUrl$";        // URL to help pages, will be shown in the FDK Development Manager as a link. URL format: http://asf.teltarex.com/docs/latest/
        /// <summary>
        /// The path is relative to the package root.
        /// </summary>
        public const string DbXmlPath = "$db.xml$";       // relative path to the database XML file (example "db/single/uc3l-ek_ave/extension/teltarex.asf.example/3.10.1/db.xml")
        public const string Locator = "$Locator$";        // URL to asf version (example http://asf.teltarex.com/docs/latest/archAndCom/chapter1/, http://asf.teltarex.com/docs/3.57.1
        public const string Path = "$Path$";              // path to the Uri (example archAndCom/chapter1/, 3.57.1

        public AsfManifest()
        {
        }
    }
}
