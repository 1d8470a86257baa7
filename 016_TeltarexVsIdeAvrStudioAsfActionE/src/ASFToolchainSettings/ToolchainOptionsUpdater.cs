namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFToolchainSettings
{
    #region using statements
    using Teltarex.Studio.Extensibility.Toolchain;
    using Teltarex.Studio.Library.Toolchain;
    using System.Collections.Generic;
    #endregion

    /// <summary>
    /// Base for applying module-driven property changes to a project's toolchain options. Use
    /// CreateUpdater to pick the concrete strategy.
    /// </summary>
    internal abstract class ToolchainOptionsUpdater
    {
        protected readonly IToolchain _toolchain;
        protected readonly string _language;
        protected readonly string _deviceName;

        /// <summary>
        /// The options are passed by ref because the template-based updater replaces the whole
        /// instance.
        /// </summary>
        public abstract void Update(ref ProjectToolchainOptions toolchainOptions, Dictionary<string, string> properties, Dictionary<string, IList<string>> settableListProperties);

        protected ToolchainOptionsUpdater(IToolchain toolchain, string language, string deviceName)
        {
            _toolchain = toolchain;
            _language = language;
            _deviceName = deviceName;
        }

        /// <summary>
        /// If the toolchain is capable of converting toolchain settings into project toolchain options on the fly then, this method returns an instance of CustomToolchainOptionsUpdater.
        /// Otherwise, it returns an instance of TemplateBasedToolchainOptionsUpdater
        /// </summary>
        /// <param name="toolchain">Toolchain type</param>
        /// <param name="language">Language used</param>
        /// <param name="deviceName">Device</param>
        public static ToolchainOptionsUpdater CreateUpdater(IToolchain toolchain, string language, string deviceName)
        {
            // A null toolchain, or one without a template provider, falls to the custom updater.
            if (ToolchainContainsTemplateProvider(toolchain))
            {
                return new TemplateBasedToolchainOptionsUpdater(toolchain, language, deviceName);
            }
            else
            {
                // Shadow toolchain requires this updater to update toolchain options with on the fly conversion from toochain settings.
                return new CustomToolchainOptionsUpdater(toolchain, language, deviceName);
            }
        }

        private static bool ToolchainContainsTemplateProvider(IToolchain toolchain)
        {
            if (toolchain == null)
            {
                return false;
            }

            // Only the concrete ToolchainOptionsControlProvider type is checked. Other provider
            // implementations count as having no template.
            ToolchainOptionsControlProvider controlProvider = toolchain.GetToolchainOptionsControlProvider() as ToolchainOptionsControlProvider;
            return controlProvider != null && controlProvider.TemplateProvider != null;
        }
    }
}
