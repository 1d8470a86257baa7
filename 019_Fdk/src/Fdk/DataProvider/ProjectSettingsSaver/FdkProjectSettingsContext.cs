/*
 * Static, process-wide holder for the settings saver and the project location passed to it.
 */
namespace Fdk.DataProvider.ProjectSettingsSaver
{
    public class FdkProjectSettingsContext
    {
        public static IFdkProjectSettingsSaver FdkProjectSettingsSaver { get; set; }

        public static string ProjectLocation { get; set; }
    }
}
