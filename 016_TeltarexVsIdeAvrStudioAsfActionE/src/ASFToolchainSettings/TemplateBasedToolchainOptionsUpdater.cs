/*
 * Applies ASF property changes to a project's toolchain options by round-tripping them through the
 * toolchain's XML template. Update returns early unless a toolchain is set and at least one
 * dictionary has entries. GetUpdatedXml then serializes the current options, parses them into
 * ToolchainProperties with the template provider, applies the single values and then the merged
 * lists, and writes the XML back out. UpdateProjectToolchainOptions finally rebuilds the options
 * object from that XML and replaces the caller's reference.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFToolchainSettings
{
    #region using statements
    using Teltarex.Studio.Extensibility.Toolchain;
    using Teltarex.Studio.Library.Toolchain;
    using System;
    using System.Collections.Generic;
    #endregion

    internal class TemplateBasedToolchainOptionsUpdater : ToolchainOptionsUpdater
    {
        public TemplateBasedToolchainOptionsUpdater(IToolchain toolchain, string language, string deviceName)
            : base(toolchain, language, deviceName)
        {
        }
        public override void Update(ref ProjectToolchainOptions toolchainOptions, Dictionary<string, string> properties, Dictionary<string, IList<string>> listProperties)
        {
            // Leaves toolchainOptions unchanged when there is no toolchain, or when neither
            // dictionary holds a property.
            if (this._toolchain == null)
            {
                return;
            }

            if ((properties == null || properties.Count == 0) && (listProperties == null || listProperties.Count == 0))
            {
                return;
            }

            // When the control provider or template provider is missing, GetUpdatedXml returns the
            // current options' own string. The options are then still rebuilt, from an unchanged
            // settings string.
            string updatedTsSettings = GetUpdatedXml(toolchainOptions, properties, listProperties);
            UpdateProjectToolchainOptions(ref toolchainOptions, updatedTsSettings);
        }

        /// <summary>
        /// Gets updated xml based upon the xml passed
        /// </summary>
        /// <param name="currentOptions"> Current toolchain options</param>
        /// <param name="propertiesToBeUpdated">Properties of which value is to be updated</param>
        /// <param name="listPropertiesToBeUpdated"> Properties which takes values as list </param>
        private string GetUpdatedXml(ProjectToolchainOptions currentOptions, Dictionary<string, string> propertiesToBeUpdated, Dictionary<string, IList<string>> listPropertiesToBeUpdated)
        {
            // By default return the current option.
            string toolchainSettings = currentOptions.ToString();

            if (this._toolchain == null)
            {
                return toolchainSettings; // abort here
            }

            ToolchainOptionsControlProvider controlProvider = this._toolchain.GetToolchainOptionsControlProvider() as ToolchainOptionsControlProvider;
            if (controlProvider == null)
            {
                return toolchainSettings; // abort here
            }

            // Obtain template provider
            IToolchainOptionsXmlTemplateProvider templateProvider = controlProvider.TemplateProvider;
            if (templateProvider == null)
            {
                return toolchainSettings; // abort here
            }

            ToolchainProperties properties = ToolchainProjectPropertyManager.GetProjectProperties(toolchainSettings, templateProvider, new Dictionary<string, string>());

            // Overload resolution picks the string overload here and the list overload on the next
            // line, so single values are applied before lists.
            UpdateToolchainProperties(properties, propertiesToBeUpdated);
            UpdateToolchainProperties(properties, listPropertiesToBeUpdated);

            return ToolchainProjectPropertyManager.GetModifiedPropertyXml(properties, templateProvider);
        }

        private void UpdateToolchainProperties(ToolchainProperties toolchainProperties, Dictionary<string, IList<string>> listPropertiesToBeUpdated)
        {
            /* Checks whether the list already contains items. If so the values passed are merged into it.
             */
            foreach (var property in listPropertiesToBeUpdated)
            {
                IList<string> value;
                // Merge example: existing ["a", "b"] plus passed ["b", "c"] gives ["a", "b", "c"].
                // The existing list is added to in place before SetProperty stores it.
                if (toolchainProperties.Properties.TryGetValue(property.Key, out value))
                {
                    foreach (string item in property.Value)
                    {
                        if (!value.Contains(item))
                        {
                            value.Add(item);
                        }
                    }
                }
                else
                {
                    // With no existing entry, the caller's list is handed to SetProperty as it is,
                    // duplicates included.
                    value = property.Value;
                }

                toolchainProperties.SetProperty(property.Key, value);
            }
        }

        /// <summary>
        /// Single values are set as given, with none of the merging the list overload above
        /// performs.
        /// </summary>
        private static void UpdateToolchainProperties(ToolchainProperties toolchainProperties, Dictionary<string, string> properties)
        {
            foreach (var property in properties)
            {
                toolchainProperties.SetProperty(property.Key, property.Value);
            }
        }

        private void UpdateProjectToolchainOptions(ref ProjectToolchainOptions toolchainOptions, string toolchainSettings)
        {
            // The language string must exactly equal the enum name of Language.C or Language.CPP.
            // Any other value, or different casing, leaves toolchainOptions as it was. The casts
            // throw InvalidCastException if the toolchain does not implement the matching compiler
            // interface.
            if (_language.Equals(Language.C.ToString()))
            {
                var toolchain = (ICCompilerToolchain)_toolchain;
                toolchainOptions = toolchain.CreateProjectToolchainOptions(
                        toolchainSettings, _deviceName);
            }
            else if (_language.Equals(Language.CPP.ToString()))
            {
                var toolchain = (ICppCompilerToolchain)_toolchain;
                toolchainOptions = toolchain.CreateProjectToolchainOptions(
                        toolchainSettings, _deviceName);
            }
        }
    }
}
