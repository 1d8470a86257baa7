/*
 * Runs two checks on the project's AvrProjectNode: a warning when the toolchain flavour is not
 * native, and an error when the active configuration's toolchain options cannot be read. Each
 * check does nothing if Project.Object is not an AvrProjectNode.
 */
namespace FDK.Validator.Validation
{
    using System.Collections.Generic;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using EnvDTE;
    using Microsoft.VisualStudio.Shell;
    using Fdk.Common;

    /// <summary>
    /// Validator to check all be options are selected (not null) and warning for specific option settings in the project
    /// </summary>
    public sealed class ToolchainSettingsValidator : FdkValidator
    {
        #region Constructor
        public ToolchainSettingsValidator(Project project)
            : base(project)
        {
            Errorlist = new List<ErrorTask>();
        }
        #endregion

        #region public Properties
        public override List<ErrorTask> Errorlist { get; set; }
        public override List<string> FilePaths { get; set; }
        #endregion

        #region Public methods

        /// <summary>
        /// OverRiding Default ValidateTool Options implementation to Validate all options in toolchain settings in the project.
        /// </summary>
        public override void Validate()
        {
            // Clear previous error list
            Errorlist.Clear();
            // The flavour check only adds a warning, so it runs before the options check, which
            // can add an error.
            ValidateToolChainFlavour();
            ValidateToolChainSettings();
        }
        #endregion

        private void ValidateToolChainFlavour()
        {
            AvrProjectNode avrProjectNode = Project.Object as AvrProjectNode;
            if (avrProjectNode != null)
            {
                string toolchainFlavourvalue = ProjectUtilities.GetProjectPropertyDispatcher(avrProjectNode, "ToolchainFlavour");
                // The comparison is done on the lower-cased value, so "Native" passes. A property
                // that comes back null produces no warning.
                if (toolchainFlavourvalue != null && toolchainFlavourvalue.ToLower() != "native")
                {
                    string warningText = string.Format("Toolchain flavour setting used is {0}. It may not work while consuming if flavour setting not set to specified one", toolchainFlavourvalue);
                    AddToWarningList(warningText, string.Empty);
                }
            }
        }

        private void ValidateToolChainSettings()
        {
            AvrProjectNode avrProjectNode = Project.Object as AvrProjectNode;
            if (avrProjectNode == null)
            {
                return;
            }

            // Only a null options object is reported. When options are present the method returns
            // without further checks.
            var options = avrProjectNode.ConfigurationManager.GetActiveConfigProperties().ToolchainOptions;
            if (options == null)
            {
                AddToErrorlist("Unable to retrieve the Toolchain settings while validating the project", string.Empty);
                return;
            }
        }
    }

}
