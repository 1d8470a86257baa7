/*
 * Rewrites the option values in a studio environment XML file so they match the toolchain settings
 * of the project's configurations. For each configuration handed to Update, the file is reloaded
 * from disk, then the compiler-config and after that the linker-config options for that
 * configuration's name are read into the shared dictionary field. StudioToolchainSettingsGetter
 * returns the studio values derived from the configuration's ToolchainOptions, and UpdateInnerXml
 * writes them into the matching option nodes and saves the file. Because the dictionary field
 * carries state between these steps, each pass must rebuild it before UpdateInnerXml runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Acme.Utils;

namespace Acme.Actions.Toolchain.EnvConfig
{
    internal class StudioEnvConfigUpdater : EnvConfFilesUpdater
    {
        private IAcmeProject _project;
        private string _studioFilePath;
        private XmlDocument _studioEnvConf;
        protected Dictionary<string, string> dictionary;

        public StudioEnvConfigUpdater(IAcmeProject project, string studioFilePath, string newEnvConfPath, string oldEnvConfPath)
            : base(project, studioFilePath, newEnvConfPath, oldEnvConfPath)
        {
            _studioFilePath = studioFilePath;
            _studioEnvConf = ToolchainUtilities.LoadDocument(_studioFilePath);
            _project = project;
        }

        public void UpdateStudioEnvConf()
        {
            dynamic projectObj = _project.Project.Object;
            // Update is passed as the callback for the project's configurations; with dynamic
            // binding, a missing member fails only at run time.
            projectObj.ConfigurationManager.ModifyAllConfigurations(new Action<object>(Update));
        }

        private void Update(object configuration)
        {
            // Reloading picks up what the previous pass saved, because UpdateInnerXml writes the
            // file after every section.
            _studioEnvConf = ToolchainUtilities.LoadDocument(_studioFilePath);
            UpdateCompiler(configuration);
            UpdateLinker(configuration);
        }

        private void UpdateLinker(dynamic configuration)
        {
            dictionary = new Dictionary<string, string>();
            XmlNode configNode = ToolchainUtilities.GetSingleNode(_studioEnvConf.SelectNodes("/environment/configurations/configuration"), configuration.Name, "linker-config");
            XmlNodeList optionsList = configNode.SelectNodes("option");
            dictionary = ToolchainUtilities.AddSettingsToDictionary(dictionary, optionsList);
            // Existing option values go in first, so the getter receives them alongside the
            // toolchain options.
            dictionary = StudioToolchainSettingsGetter.GetStudioValueOfLinker(dictionary, configuration.ToolchainOptions);
            UpdateInnerXml(configNode.SelectNodes("option"), "value");
        }

        private void UpdateCompiler(dynamic configuration)
        {
            dictionary = new Dictionary<string, string>();
            XmlNode compilerNode = ToolchainUtilities.GetSingleNode(_studioEnvConf.SelectNodes("/environment/configurations/configuration"), configuration.Name, "compiler-config");
            XmlNodeList optionsList = compilerNode.SelectNodes("option");
            dictionary = ToolchainUtilities.AddSettingsToDictionary(dictionary, optionsList);
            dictionary = StudioToolchainSettingsGetter.GetStudioValueOfCompiler(dictionary, configuration.ToolchainOptions);
            UpdateInnerXml(compilerNode.SelectNodes("option"), "value");
        }

        private void UpdateInnerXml(XmlNodeList optionsList, string xPath)
        {
            foreach (XmlNode option in optionsList)
            {
                string id = ToolchainUtilities.GetStudioToolchainPropertyId(option);
                // An option whose id has no dictionary entry keeps its current value; an option
                // without a "value" child would throw here.
                if (dictionary.ContainsKey(id))
                    option.SelectSingleNode(xPath).InnerText = dictionary[id];
            }
            _studioEnvConf.Save(_studioFilePath);
        }
    }
}
