/*
 * Static, process-wide slots for a settings saver and three flags. Each keeps its last assigned
 * value and defaults to null or false.
 */
using Teltarex.Studio;

namespace Fdk.DataProvider.ProjectSettingsSaver
{
    public class XdkSettingsContext
    {
        public static IXdkSettingsSaver XdkSettingsSaver { get; set; }
        public static bool AsfXmlAutoGenerateFlag { get; set; }
        public static bool ShowXDKOutputDirectoryPath {get;set;}

        public static bool RebuildAndExport { get; set; }
    }
}
