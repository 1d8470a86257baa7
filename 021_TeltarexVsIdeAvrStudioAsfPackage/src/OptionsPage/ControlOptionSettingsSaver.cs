/*
 * Links the control options page with the static ProjectSettingsContext so that code without the
 * page can read and change its three warning flags. LoadProjectSettings registers this saver in
 * the context and copies the stored page values into it. SaveProjectSettings copies the context
 * values back onto the page and persists them. LoadProjectSettings must run first, because other
 * code, such as ReloadWarning, reaches the saver only through
 * ProjectSettingsContext.projectSettingsSaver.
 */
namespace Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage
{
    using System;
    using global::Asf.Service.Interface;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectSettingsSaver;

    [ExcludeFromCoverage]
    public class ControlOptionSettingsSaver : IProjectSettingsSaver
    {
        #region Private members

        /// <summary>
        /// The control options settings page
        /// </summary>
        private readonly ControlOptionsPage _controlOptionsSettingsPage;
        #endregion

        #region  Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlOptionSettingsSaver"/> class.
        /// </summary>
        /// <param name="controlOptionsPage">The control options page.</param>
        public ControlOptionSettingsSaver(ControlOptionsPage controlOptionsPage)
        {
            _controlOptionsSettingsPage = controlOptionsPage;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Loads the project settings.
        /// </summary>
        public void LoadProjectSettings()
        {
            // This saver is registered before the null check, so the context points here even when
            // no page was supplied, and a later save then returns without effect.
            ProjectSettingsContext.projectSettingsSaver = this;
            if (_controlOptionsSettingsPage == null)
            {
                return;
            }
            // The page is reloaded from storage first, so the context gets the persisted flags
            // rather than the page defaults of true.
            _controlOptionsSettingsPage.LoadSettingsFromStorage();
            ProjectSettingsContext.ConfirmDialogtWarning = _controlOptionsSettingsPage.ConfirmDialogtWarning;
            ProjectSettingsContext.ExampleProjectWarning = _controlOptionsSettingsPage.ExampleProjectWarning;
            ProjectSettingsContext.ReloadWarning = _controlOptionsSettingsPage.CustomDistributionReloadWarning;
        }


        /// <summary>
        /// Saves the project settings.
        /// </summary>
        public void SaveProjectSettings()
        {
            try
            {
                if (_controlOptionsSettingsPage == null)
                {
                    return;
                }
                // The context values win here. For example, ReloadWarning sets ReloadWarning to
                // false and then calls this method, so false is written to the page and saved.
                _controlOptionsSettingsPage.ConfirmDialogtWarning = ProjectSettingsContext.ConfirmDialogtWarning;
                _controlOptionsSettingsPage.ExampleProjectWarning = ProjectSettingsContext.ExampleProjectWarning;
                _controlOptionsSettingsPage.CustomDistributionReloadWarning = ProjectSettingsContext.ReloadWarning;
                _controlOptionsSettingsPage.SaveSettingsToStorage();
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
