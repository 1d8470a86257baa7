/*
 * Loads project settings and saves them back through two separate calls.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectSettingsSaver
{
    public interface IProjectSettingsSaver
    {
        void LoadProjectSettings();

        void SaveProjectSettings();
    }
}
