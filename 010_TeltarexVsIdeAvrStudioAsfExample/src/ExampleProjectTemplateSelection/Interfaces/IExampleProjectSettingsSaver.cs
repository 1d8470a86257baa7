namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces
{
    /// <summary>
    /// Exposes methods related to saving Example project settings.
    /// </summary>
    public interface IExampleProjectSettingsSaver
    {
        /// <summary>
        /// Updates Example Project Settings Context.
        /// </summary>
        void UpdateExampleProjectSettingsContext();

        /// <summary>
        /// Saves the project location.
        /// </summary>
        void SaveProjectLocation();
    }
}
