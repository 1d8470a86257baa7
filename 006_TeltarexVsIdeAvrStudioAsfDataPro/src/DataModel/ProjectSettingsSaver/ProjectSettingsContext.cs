/*
 * Holds process-wide static settings: a settings saver and three warning flags that any code can
 * read or change. Nothing initialises them, so the flags start false and the saver starts null.
 */
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectSettingsSaver
{
    public class ProjectSettingsContext
    {
        public static IProjectSettingsSaver projectSettingsSaver
        {
            set;
            get;
        }

        public static bool ExampleProjectWarning
        {
            get;
            set;
        }

        public static bool ConfirmDialogtWarning
        {
            get;
            set;
        }

        public static bool ReloadWarning
        {
            get;
            set;
        }
    }
}
