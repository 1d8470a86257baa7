namespace Fdk.DataProvider.ProjectSettingsSaver
{
    /// <summary>
    /// XDK settings saver interface
    /// </summary>
    public interface IXdkSettingsSaver
    {
        /// <summary>
        /// Load XDK settings from XDK registry.
        /// </summary>
        void LoadXdkSettings();

        /// <summary>
        /// Save auto generating asf.xml setting to XDK registry.
        /// </summary>
        void SaveXdkSettingAsfXmlAutoGenerateFlag();

        /// <summary>
        /// Save writing XDK output directory path setting to XDK registry.
        /// </summary>
        void SaveXdkSettingShowXDKOutputDirectoryPath();

        /// <summary>
        /// save rebuilding and export setting to XDK registry.
        /// </summary>
        void SaveXdkSettingRebuildAndExport();
    }
}
