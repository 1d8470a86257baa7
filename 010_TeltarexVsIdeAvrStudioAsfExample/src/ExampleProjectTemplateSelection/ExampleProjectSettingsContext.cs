/*
 * Shared static state: whatever settings saver and project location were last assigned are visible
 * to every caller in the process.
 */
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    public static class ExampleProjectSettingsContext
    {
        public static IExampleProjectSettingsSaver ExampleProjectSettingsSaver { get; set; }

        public static string ProjectLocation { get; set; }
    }
}
