/*
 * Merges toolchain options from an older start environment file into the studio environment file
 * and the newer start environment file, one project configuration at a time. UpdateEnvConfFiles
 * must run first: it loads all three XML documents and the default-settings reader that the
 * per-configuration steps rely on. For each configuration, the compiler section is handled first
 * and then the linker section, each following the same sequence. That sequence finds the options
 * missing from the studio file and copies them into both target documents. It then fills their
 * values from the project configuration in the studio file and from the defaults reader in the new
 * start file.
 */
using Acme.Actions.Toolchain.DefaultToolchainValueGenerator;
using Acme.Utils;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Acme.Actions.Toolchain.EnvConfig
{
    public class EnvConfFilesUpdater
    {
        IAcmeProject _project;
        string _studioFilePath;
        XmlDocument _studioEnvConf;
        string _newStartEnvConfPath;
        string _oldStartEnvConfPath;
        XmlDocument _newStartEnvConf;
        XmlDocument _oldStartEnvConf;
        /// <summary>
        /// Options present in the old start section but absent from the studio section, keyed by
        /// option id; rebuilt for every compiler or linker pass and read by ImportNode and both
        /// Update methods.
        /// </summary>
        Dictionary<string, string> removedToolchainSettings;
        /// <summary>
        /// Ids of the options already in the studio section, used only to decide which old options
        /// count as removed.
        /// </summary>
        Dictionary<string, string> uniqueToolchainSettings;
        ToolchainSettingsReader toolchainSettingsReader;

        public EnvConfFilesUpdater(IAcmeProject project, string studioFilePath, string newEnvConfPath, string oldEnvConfPath)
        {
            _project = project;
            _newStartEnvConfPath = newEnvConfPath;
            _oldStartEnvConfPath = oldEnvConfPath;
            _studioFilePath = studioFilePath;
        }

        public void UpdateEnvConfFiles()
        {
            _studioEnvConf = ToolchainUtilities.LoadDocument(_studioFilePath);
            _oldStartEnvConf = ToolchainUtilities.LoadDocument(_oldStartEnvConfPath);
            _newStartEnvConf = ToolchainUtilities.LoadDocument(_newStartEnvConfPath);
            // The reader is created once and supplies default values for every configuration's new
            // start file pass.
            toolchainSettingsReader = new ToolchainSettingsReader(ToolchainUtilities.GetDefaultToolchainSettingsFilePath(_project));

            dynamic configManager = _project.Project.Object;
            // The project object is accessed dynamically, so ModifyAllConfigurations and Update
            // are bound at run time, and Update receives each configuration in turn.
            configManager.ConfigurationManager.ModifyAllConfigurations(new Action<object>(Update));
        }

        private void Update(dynamic configuration)
        {
            UpdateCompiler(configuration);
            UpdateLinker(configuration);
        }

        private void UpdateCompiler(dynamic configuration)
        {
            // Both dictionaries are replaced so no ids from a previous configuration or section
            // leak into this pass.
            removedToolchainSettings = new Dictionary<string, string>();
            uniqueToolchainSettings = new Dictionary<string, string>();

            dynamic compilerConfigurationInAcmeFile = ToolchainUtilities.GetSingleNode(
                _oldStartEnvConf.SelectNodes("/environment/configurations/configuration"),
                configuration.Name,
                "compiler-config");

            dynamic compilerConfigurationInStudioFile = ToolchainUtilities.GetSingleNode(
                _studioEnvConf.SelectNodes("/environment/configurations/configuration"),
                configuration.Name,
                "compiler-config");

            uniqueToolchainSettings = ToolchainUtilities.AddSettingsToDictionary(uniqueToolchainSettings, compilerConfigurationInStudioFile.SelectNodes("option"));
            // Must run before ImportNode, which filters by the field this fills. Example: studio
            // has A and B, old has A, B and C, so only C is recorded with its old text.
            GetRemovedToolchainSettings(removedToolchainSettings, uniqueToolchainSettings, compilerConfigurationInAcmeFile.SelectNodes("option"));
            ImportNode(compilerConfigurationInAcmeFile.SelectNodes("option"), compilerConfigurationInStudioFile, _studioEnvConf);

            // The dictionary is swapped for the one returned here, which takes its values from the
            // configuration's ToolchainOptions, and every later step in this method reads that
            // returned dictionary.
            removedToolchainSettings = StudioToolchainSettingsGetter.GetStudioValueOfCompiler(removedToolchainSettings, configuration.ToolchainOptions);

            UpdateStudioEnvConf(configuration, compilerConfigurationInStudioFile);

            // The whole document is written each time, so this save also keeps edits from earlier
            // configurations, and the linker pass saves again afterwards.
            _studioEnvConf.Save(_studioFilePath);

            dynamic compilerConfigurationInInitialEnvConf = ToolchainUtilities.GetSingleNode(
                _newStartEnvConf.SelectNodes("/environment/configurations/configuration"),
                configuration.Name,
                "compiler-config");

            // Copies the same old option nodes into the new start file, so both targets gain
            // identical removed options.
            ImportNode(compilerConfigurationInAcmeFile.SelectNodes("option"), compilerConfigurationInInitialEnvConf, _newStartEnvConf);
            UpdateNewStartEnvConf(configuration, compilerConfigurationInInitialEnvConf, "compiler");

            // Saved after every configuration, like the studio file.
            _newStartEnvConf.Save(_newStartEnvConfPath);
        }

        private void GetRemovedToolchainSettings(Dictionary<string, string> removedToolchainSettings, Dictionary<string, string> uniqueToolchainSettings, XmlNodeList optionsList)
        {
            foreach (XmlNode conf in optionsList)
            {
                string id = ToolchainUtilities.GetStudioToolchainPropertyId(conf);
                if (!uniqueToolchainSettings.ContainsKey(id))
                {
                    // Dictionary.Add throws ArgumentException if the old section lists the same id
                    // twice among options missing from the studio file.
                    removedToolchainSettings.Add(id, conf.InnerText);
                }
            }
        }

        private void UpdateNewStartEnvConf(dynamic configuration, XmlNode xmlNode, string type)
        {
            foreach (XmlNode conf in xmlNode.SelectNodes("option"))
            {
                string id = (string)ToolchainUtilities.GetStudioToolchainPropertyId(conf);
                if (removedToolchainSettings.ContainsKey(id))
                {
                    var optionValue = conf.FirstChild;
                    // Replaces the option's first child text with the default for this id,
                    // configuration name and section type, so the new start file gets defaults
                    // rather than the configuration's values.
                    optionValue.InnerText = (string)toolchainSettingsReader.GetValue(id, configuration.Name, type);
                }
            }
        }

        private void UpdateStudioEnvConf(dynamic configuration, XmlNode xmlNode)
        {
            foreach (XmlNode conf in xmlNode.SelectNodes("option"))
            {
                string id = ToolchainUtilities.GetStudioToolchainPropertyId(conf);
                if (removedToolchainSettings.ContainsKey(id))
                {
                    // Only options whose ids are in the dictionary are touched. These include the
                    // freshly imported ones, which get the value looked up from the configuration.
                    conf.SelectSingleNode("value").InnerText = removedToolchainSettings[id];
                }
            }
        }

        private void ImportNode(XmlNodeList optionList, XmlNode configurationNode, XmlDocument envConf)
        {
            foreach (XmlNode conf in optionList)
            {
                var id = ToolchainUtilities.GetStudioToolchainPropertyId(conf);
                if (removedToolchainSettings.ContainsKey(id))
                {
                    // ImportNode with deep set to true copies the option and its children into the
                    // target document, leaving the old file's nodes in place.
                    var importedNode = envConf.ImportNode(conf, true);
                    configurationNode.AppendChild(importedNode);
                }
            }
        }

        private void UpdateLinker(dynamic configuration)
        {
            removedToolchainSettings = new Dictionary<string, string>();
            uniqueToolchainSettings = new Dictionary<string, string>();

            dynamic linkerConfigurationInAcmeFile = ToolchainUtilities.GetSingleNode(
                 _oldStartEnvConf.SelectNodes("/environment/configurations/configuration"),
                 configuration.Name,
                 "linker-config");

            dynamic linkerConfigurationInStudioFile = ToolchainUtilities.GetSingleNode(
                _studioEnvConf.SelectNodes("/environment/configurations/configuration"),
                configuration.Name,
                "linker-config");

            uniqueToolchainSettings = ToolchainUtilities.AddSettingsToDictionary(uniqueToolchainSettings, linkerConfigurationInStudioFile.SelectNodes("option"));
            GetRemovedToolchainSettings(removedToolchainSettings, uniqueToolchainSettings, linkerConfigurationInAcmeFile.SelectNodes("option"));
            ImportNode(linkerConfigurationInAcmeFile.SelectNodes("option"), linkerConfigurationInStudioFile, _studioEnvConf);

            // Mirrors the compiler pass but uses linker-config sections and the linker value
            // lookup, and passes "linker" as the default-settings type.
            removedToolchainSettings = StudioToolchainSettingsGetter.GetStudioValueOfLinker(removedToolchainSettings, configuration.ToolchainOptions);

            UpdateStudioEnvConf(configuration, linkerConfigurationInStudioFile);

            _studioEnvConf.Save(_studioFilePath);

            dynamic linkerConfigurationInInitialEnvConf = ToolchainUtilities.GetSingleNode(
                _newStartEnvConf.SelectNodes("/environment/configurations/configuration"),
                configuration.Name,
                "linker-config");

            ImportNode(linkerConfigurationInAcmeFile.SelectNodes("option"), linkerConfigurationInInitialEnvConf, _newStartEnvConf);
            UpdateNewStartEnvConf(configuration, linkerConfigurationInInitialEnvConf, "linker");

            _newStartEnvConf.Save(_newStartEnvConfPath);
        }
    }
}
