/*
 * Links the new example project options page with the static ExampleProjectSettingsContext and
 * moves one value, the project location, both ways. UpdateExampleProjectSettingsContext registers
 * this saver in the context, reloads the page from storage and copies its location into the
 * context. SaveProjectLocation writes the context location back onto the page and persists it. The
 * update call must come first so that other code can find this saver through the context.
 */
namespace Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage
{
    using System;
    using global::Asf.Service.Interface;
    using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection;
    using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Interfaces;
    using Teltarex.VsIde.AvrStudio.Utils;

    [ExcludeFromCoverage]
    public class ExampleProjectSettingsSaver : IExampleProjectSettingsSaver
    {
        #region Private members

        /// <summary>
        /// The _example project settings page
        /// </summary>
        private readonly NewExampleProjectOptionsPage _exampleProjectSettingsPage;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExampleProjectSettingsSaver"/> class.
        /// </summary>
        /// <param name="exampleProjectSettingsPage">The example project settings page.</param>
        public ExampleProjectSettingsSaver(NewExampleProjectOptionsPage exampleProjectSettingsPage)
        {
            _exampleProjectSettingsPage = exampleProjectSettingsPage;
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Updates the example project settings context.
        /// </summary>
        public void UpdateExampleProjectSettingsContext()
        {
            // Registration happens before the null check, so with no page the context still points
            // here and SaveProjectLocation later returns without effect.
            ExampleProjectSettingsContext.ExampleProjectSettingsSaver = this;
            if (_exampleProjectSettingsPage == null)
            {
                return;
            }
            // The page is reloaded so the context gets the persisted location rather than the
            // page's current value.
            _exampleProjectSettingsPage.LoadSettingsFromStorage();
            ExampleProjectSettingsContext.ProjectLocation = _exampleProjectSettingsPage.NewExampleProjectLocation;
        }


        /// <summary>
        /// Saves the project location.
        /// </summary>
        public void SaveProjectLocation()
        {
            try
            {
                if (_exampleProjectSettingsPage == null)
                {
                    return;
                }
                // Whatever location the context holds replaces the page value before it is saved.
                _exampleProjectSettingsPage.NewExampleProjectLocation = ExampleProjectSettingsContext.ProjectLocation;
                _exampleProjectSettingsPage.SaveSettingsToStorage();
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
