/*
 * Applies compiler and linker options from XML environment configurations to a Visual Studio
 * project's build configurations. The constructor keeps the environment configuration nodes.
 * Execute asks the project's configuration manager to run ModifyConfiguration on its
 * configurations. For each one, the environment nodes with a matching name pass their option lists
 * to compiler and linker modifiers supplied by subclasses.
 */
using Acme.Actions.ActionExecutor;
using Acme.Utils;
using System;
using System.Xml;

namespace Acme.Actions.Toolchain
{
    /// <summary>
    /// Subclasses decide how options are written by returning the two modifiers.
    /// </summary>
    public abstract class ToolchainModifyActionExecutor : ComponentActionExecutor
    {
        #region Private Variables

        /// <summary>
        /// Environment configuration nodes, each read for its "name" attribute on every
        /// ModifyConfiguration call.
        /// </summary>
        XmlNodeList envConfigurationList;

        /// <summary>
        /// XPath is relative to one environment configuration node.
        /// </summary>
        private const string COMPILERCONFIGOPTIONS = "compiler-config/option";
        private const string LINKERCONFIGOPTIONS = "linker-config/option";

        #endregion
        #region Protected Methods

        /// <summary>
        /// Called once per matching environment node with the configuration's ToolchainOptions
        /// object, which the returned modifier edits.
        /// </summary>
        protected abstract CompilerConfigModifier GetCompilerConfigModifier(dynamic toolchainOptions);
        protected abstract LinkerConfigModifier GetLinkerConfigModifier(dynamic toolchainOptions);
        #endregion

        #region Constructors

        public ToolchainModifyActionExecutor(dynamic toolchainActionInfo)
        {
            // The dynamic argument must expose envConfigurationList, or binding fails at
            // construction.
            envConfigurationList = toolchainActionInfo.envConfigurationList;
        }
        #endregion


        #region Public Methods

        public override void Execute(object projectObject)
        {
            try
            {
                // A non-EnvDTE.Project argument throws here and is rewrapped by the catch below.
                dynamic activeProject = ((EnvDTE.Project)projectObject).Object;
                
                activeProject.ConfigurationManager.ModifyAllConfigurations(new Action<dynamic>(ModifyConfiguration));
            }
            catch (Exception e)
            {
                // Failures from the cast, the configuration manager or either modifier all surface
                // as this message followed by the inner message.
                throw new Exception("Failed to load the environment config file" + e.Message);
            }
        }

       
        #endregion

        #region Private Methods

        private void ModifyConfiguration(dynamic configProperties)
        {
            // Read once so both modifiers edit the same options object, then assigned back below;
            // several matching nodes apply in turn, later ones on top.
            dynamic configPropertiesList = configProperties.ToolchainOptions;

            foreach (XmlNode envConfiguration in envConfigurationList)
            {
                // Only the environment configuration named like this build configuration applies.
                if (CanApplyToIDEConfiguration(envConfiguration, configProperties.Name))
                {
                    dynamic compilerConfigModifier = GetCompilerConfigModifier(configPropertiesList);
                    compilerConfigModifier.ModifyCompilerSettings(envConfiguration.SelectNodes(COMPILERCONFIGOPTIONS));

                    dynamic linkerConfigModifier = GetLinkerConfigModifier(configPropertiesList);
                    linkerConfigModifier.ModifyLinkerSettings(envConfiguration.SelectNodes(LINKERCONFIGOPTIONS));

                    configProperties.ToolchainOptions = configPropertiesList;
                }
            }          
        }

        /// <summary>
        /// Names are compared ignoring case, so "Debug" matches "DEBUG"; a node without a "name" or
        /// "environment" attribute throws NullReferenceException.
        /// </summary>
        public static bool CanApplyToIDEConfiguration(XmlNode envConfiguration, dynamic configPropertiesName)
        {
            var environment = envConfiguration.Attributes["environment"].Value;
            var configurationName = envConfiguration.Attributes["name"].Value;
            // An environment configuration applies to the build configuration of the same name.
            return string.Equals(configurationName, (string)configPropertiesName, StringComparison.OrdinalIgnoreCase);
        }

        #endregion


    }
}
