/*
 * Defines the XML element and attribute names for the conversion log, the log and XSLT file names,
 * and fixed report texts. The completion window combines ConversionLogFileName with the backup
 * folder to open the log.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.ConversionLog
{
    /// <summary>
    /// Conversion Log Element Names from Xml assets
    /// </summary>
    public class ConversionLogElementNames
    {
        /// <summary>
        /// Combined with the backup directory, for example a folder Backup gives
        /// Backup\ConversionLog.xml.
        /// </summary>
        public const string ConversionLogFileName = "ConversionLog.xml";
        public const string ConversionElementName = "conversion";
        public const string ConversionLogXsltFileName = "ConversionLog.xslt";

        public const string ConversionTitleAttributeName = "conversiontitle";
        /// <summary>
        /// The attribute names are "subtitle1" and "subtitle2", not the words of the constant
        /// names.
        /// </summary>
        public const string ConversionSubtitleAttributeName = "subtitle1";
        public const string ConversionSubtitleTwoAttributeName = "subtitle2";
        public const string ConversionDateAttributeName = "date";
        public const string ConversionTimeAttributeName = "time";
        public const string GeneralElementName = "general";
        public const string GeneralLogElementName = "log";
        public const string TimestampAttributeName = "timestamp";
        public const string MessageElementName = "message";
        public const string RevertElementName = "revert";
        /// <summary>
        /// "versiontext", "description" and "name" recur under several constants; each is told
        /// apart only by the element it sits on.
        /// </summary>
        public const string RevertVersionTextAttributeName = "versiontext";
        public const string RevertDescriptionAttributeName = "description";
        public const string ModuleInfoElementName = "moduleinfo";
        public const string ModuleInfoNameAttributeName = "name";
        public const string ActionElementName = "action";
        public const string ActionDescriptionAttributeName = "description";
        public const string ActionResultAttributeName = "result";
        public const string ActionResultDescriptionAttributeName = "resulttext";
        public const string UpdateElementName = "update";
        public const string UpdateVersionTextAttributeName = "versiontext";
        public const string UpdateDescriptionAttributeName = "description";
        public const string MissingModulesElementName = "missingmodules";
        public const string MissingModulesNameAttributeName = "name";
        public const string ModuleElementName = "module";
        public const string ModuleNameAttributeName = "name";
        public const string ModuleDescriptionAttributeName = "description";
        /// <summary>
        /// From here on the values are readable report text, not XML element or attribute names.
        /// </summary>
        public const string MissingModulesDescription = "Missing Modules";
        public const string UpdateVersionDescription = "Upgrading to version";
        public const string ConversionTitle = "Upgrade Report - Teltarex Software Framework Upgrade Log";
        public const string ConversionSubtitle = "Upgrading Modules From";
        public const string ConversionSubtitleTwo = "to";
        public const string RevertVersionDescription = "Reverting from version";
    }
}
