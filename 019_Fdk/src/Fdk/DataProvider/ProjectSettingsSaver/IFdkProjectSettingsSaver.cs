namespace Fdk.DataProvider.ProjectSettingsSaver
{
    /// <summary>
    /// ATBDK Project settings saver interface
    /// </summary>
    public interface IFdkProjectSettingsSaver
    {
        /// <summary>
        /// Load Project location from ATBDK registry and update ViewModel.
        /// </summary>
        void LoadProjectLocation();

        /// <summary>
        /// Save Project location to ATBDK registry
        /// </summary>
        void SaveProjectLocation();
    }
}
