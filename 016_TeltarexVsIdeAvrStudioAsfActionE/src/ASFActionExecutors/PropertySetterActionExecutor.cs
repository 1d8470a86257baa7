/*
 * Applies a set of toolchain property values to the project's build configurations, limited to the
 * debug, release or all configurations as the action info asks. Execute first builds an updater
 * from the project's toolchain, language and device. It then collects the property objects of the
 * matching configurations into a list. Next it asks the configuration manager to visit every
 * configuration with SetValuesToProperties, which edits only the configurations found in that
 * list. The updater field is set only while Execute runs and is cleared in the finally block, so
 * the callback changes nothing if it is called at any other time.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Project;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFToolchainSettings;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors
{
    using Project = EnvDTE.Project;

    public class PropertySetterActionExecutor : ModuleActionExecutor
    {
        private PropertySetterActionInfo _propertySetterActionInfo;
        /// <summary>
        /// Holds the configurations chosen by Execute. SetValuesToProperties uses this list as a
        /// filter, because ModifyAllConfigurations visits every configuration no matter which one
        /// was requested.
        /// </summary>
        private List<AvrProjectConfigProperties> _projectConfigProperties = new List<AvrProjectConfigProperties>();
        /// <summary>
        /// Set at the start of Execute and reset to null in the finally block. While it is null,
        /// SetValuesToProperties returns without changing anything.
        /// </summary>
        private ToolchainOptionsUpdater _toolchainOptionsUpdater;
        /// <summary>
        ///  Initializes a new instance of the <see cref="PropertySetterActionExecutor" /> class.
        /// </summary>
        /// <param name="propertySetterActionInfo">Set ActionInfo object.</param>
        public PropertySetterActionExecutor(PropertySetterActionInfo propertySetterActionInfo)
        {
            _propertySetterActionInfo = propertySetterActionInfo;
        }

        /// <summary>
        /// Performs the set operation specified in ActionInfo.
        /// </summary>
        /// <param name="projectObject">The project object.</param>
        public override void Execute(object projectObject)
        {
            try
            {
                var project = ((Project) projectObject).Object as AvrProjectNode;
                _toolchainOptionsUpdater = GetToolchainOptionsUpdater(project);
                // Cleared so that configurations collected by an earlier Execute on the same
                // instance are not edited again in this run.
                _projectConfigProperties.Clear();
                switch (_propertySetterActionInfo.ProjectConfiguration)
                {
                    case ProjectConfiguration.Debug:
                        foreach (AvrProjectConfig projectConfig in project.ConfigurationManager.ProjectConfigurations)
                        {
                            var IsPropertyPageDebugOnly = 0;
                            // The flag comes back as an int through an out parameter, and any
                            // positive value counts as debug-only; the release branch below reads
                            // its flag the same way.
                            projectConfig.get_IsDebugOnly(out IsPropertyPageDebugOnly);
                            if (IsPropertyPageDebugOnly > 0)
                            {
                                _projectConfigProperties.Add(projectConfig.ConfigurationProperties as AvrProjectConfigProperties);
                            }
                        }
                        break;
                    case ProjectConfiguration.Release:
                        foreach (AvrProjectConfig projectConfig in project.ConfigurationManager.ProjectConfigurations)
                        {
                            var IsPropertyPageReleaseOnly = 0;
                            projectConfig.get_IsReleaseOnly(out IsPropertyPageReleaseOnly);
                            if (IsPropertyPageReleaseOnly > 0)
                            {
                                _projectConfigProperties.Add(projectConfig.ConfigurationProperties as AvrProjectConfigProperties);
                            }
                        }
                        break;
                    case ProjectConfiguration.All:
                    // Any configuration value other than Debug or Release falls through to this
                    // branch and selects every configuration.
                    default:
                        foreach (AvrProjectConfig projectConfig in project.ConfigurationManager.ProjectConfigurations)
                        {
                            _projectConfigProperties.Add(projectConfig.ConfigurationProperties as AvrProjectConfigProperties);
                        }
                        break;
                }
                // The callback runs for every configuration. The filtering against the collected
                // list happens inside SetValuesToProperties.
                project.ConfigurationManager.ModifyAllConfigurations(SetValuesToProperties);
            }
            catch (Exception exception)
            {
                throw new Exception(string.Format(Resources.AddLibrarySearchPathOperationFailed, exception.Message), exception.InnerException);
            }
            finally
            {
                _toolchainOptionsUpdater = null;
            }
        }

        /// <summary>
        /// Returns early when Execute did not select this configuration or when no updater is
        /// active. Otherwise it passes the options by ref to the updater, together with the scalar
        /// and list properties from the action info.
        /// </summary>
        protected void SetValuesToProperties(AvrProjectConfigProperties configProperties)
        {
            if (!_projectConfigProperties.Contains(configProperties))
            {
                return;
            }
            if (_toolchainOptionsUpdater == null)
            {
                return;
            }
            var toolchainOptions = configProperties.ToolchainOptions;
            _toolchainOptionsUpdater.Update(ref toolchainOptions, _propertySetterActionInfo.SettableProperties, _propertySetterActionInfo.SettableListProperties);
            // Needed because Update receives the options by ref and may hand back a different
            // object; assigning through the setter is what applies the result to the
            // configuration.
            configProperties.ToolchainOptions = toolchainOptions;
        }

        /// <summary>
        /// Reads the current toolchain and the "Language" and "avrdevice" build properties of the
        /// project, then passes all three to CreateUpdater.
        /// </summary>
        private static ToolchainOptionsUpdater GetToolchainOptionsUpdater(AvrProjectNode projectNode)
        {
            var toolchain = projectNode.GetCurrentToolchain();
            var projectLanguage = projectNode.BuildProject.GetPropertyValue("Language");
            var deviceName = projectNode.BuildProject.GetPropertyValue("avrdevice");
            return ToolchainOptionsUpdater.CreateUpdater(toolchain, projectLanguage, deviceName);
        }
    }
}
