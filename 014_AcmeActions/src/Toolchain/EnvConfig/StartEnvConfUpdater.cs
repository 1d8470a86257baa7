using System;
using System.Xml;

namespace Acme.Actions.Toolchain.EnvConfig
{
    using Acme.Utils;

    public class StartEnvConfUpdater : EnvConfFilesUpdater
    {
        private XmlNode _configurationNode;
        private XmlNode _configurationsNode;
        private readonly string _newStartEnvConfFilePath;
        private readonly IAcmeProject _project;
        private string _miscellaneousValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="StartEnvConfUpdater"/> class.
        /// </summary>
        /// <param name="project">
        /// Acme project interface
        /// </param>
        /// <param name="newStartEnvConfFilePath">
        /// The new Start Env Conf File Path.
        /// </param>
        /// <param name="studioEnvConfPath">
        /// Studio environment configuration file path.
        /// </param>
        /// <param name="OldStartEnvConfPath">
        /// Old environment configuration file path.
        /// </param>
        public StartEnvConfUpdater(IAcmeProject project, string newStartEnvConfFilePath, string studioEnvConfPath, string OldStartEnvConfPath)
            : base(project, studioEnvConfPath, newStartEnvConfFilePath, OldStartEnvConfPath)
        {
            _project = project;
            _newStartEnvConfFilePath = newStartEnvConfFilePath;
        }

        /// <summary>
        /// This method will find the 'All' configuration and recopy all of it's contents to the
        /// other build configurations
        /// </summary>
        public void FlattenFile()
        {
            XmlDocument document = ToolchainUtilities.LoadDocument(_newStartEnvConfFilePath);
            _configurationsNode = document.SelectSingleNode("/environment/configurations");

            foreach (XmlNode node in document.SelectNodes("/environment/configurations/configuration"))
            {
                if (IsConfigurationNamedALL(node))
                {
                    // CloneNode reads this field, so it must be set before ModifyAllConfigurations
                    // invokes the callback for each build configuration.
                    _configurationNode = node;
                    ((dynamic)_project.Project.Object).ConfigurationManager.ModifyAllConfigurations(new Action<object>(CloneNode));
                    // The "All" node is removed only after every build configuration has received
                    // its copy, because the copies are cloned from it.
                    node.ParentNode.RemoveChild(node);
                    document.Save(_newStartEnvConfFilePath);
                }
            }
        }

        /// <summary>
        /// This method clones a build configuration.
        /// </summary>
        /// <param name="configurationProperties">Objects.</param>
        private void CloneNode(object configurationProperties)
        {
            XmlNode newNode = _configurationNode.Clone();
            XmlAttribute nameAttribute = newNode.Attributes["name"];
            // Each copy takes the build configuration's name, giving one configuration node per
            // build configuration with the "All" contents.
            nameAttribute.Value = ((dynamic)configurationProperties).Name;
            _configurationsNode.AppendChild(newNode);
        }

        /// <summary>
        /// This method returns true if the configuraiton's name is 'ALL'
        /// </summary>
        /// <param name="configuration">configuration node to test</param>
        /// <returns>boolean</returns>
        private bool IsConfigurationNamedALL(XmlNode configuration)
        {
            // Every configuration node must carry both "environment" and "name" attributes; a
            // missing one makes Value throw.
            string toolchain = configuration.Attributes["environment"].Value;
            string name = configuration.Attributes["name"].Value;

            // Both conditions must hold: the environment must mention the IDE name and the name
            // must be exactly "All", case-sensitive.
            return toolchain.Contains(Global.IdeName) && name == "All";
        }

        /// <summary>
        /// This method is used to update the miscellaneous setting and is
        /// called from outside this class
        /// </summary>
        /// <param name="miscellaneousValue">newLinkerFileName</param>
        public void UpdateMiscellaneousSetting(string miscellaneousValue)
        {
            // UpdateSettings reads this field, so it is stored before the per-configuration
            // callback runs.
            _miscellaneousValue = miscellaneousValue;
            ((dynamic)_project.Project.Object).ConfigurationManager.ModifyAllConfigurations(new Action<object>(UpdateSettings));
        }

        /// <summary>
        /// This method is used on boardchange so non-spa projects
        /// updates their misc environment setting properly
        /// </summary>
        /// <param name="configuration">current configurations from list</param>
        private void UpdateSettings(dynamic configuration)
        {
            // The file is reloaded for each configuration, so each save builds on the one made for
            // the previous configuration.
            XmlDocument document = ToolchainUtilities.LoadDocument(_newStartEnvConfFilePath);
            dynamic configurationNode = ToolchainUtilities.GetSingleNode(document.SelectNodes("/environment/configurations/configuration"), configuration.Name, "linker-config");

            // A configuration with no matching node is left alone and the file is not saved for
            // it.
            if (configurationNode != null)
            {
                dynamic environmentNodes = configurationNode.SelectNodes("option");
                foreach (XmlNode environment in environmentNodes)
                {
                    if (environment.Attributes["id"].Value == "armgcc_linker_miscellaneous_LinkerFlags")
                    {
                        // The old script path is stripped first so repeated board changes do not
                        // pile up script settings.
                        environment.FirstChild.InnerText = ToolchainUtilities.RemoveExistingLinkerscriptpath(environment.FirstChild.InnerText);

                        // A space is added only when other flags remain, so the flags never start
                        // with a blank.
                        if (environment.FirstChild.InnerText.Length > 0)
                        {
                            environment.FirstChild.InnerText += " ";
                        }

                        // The script path is made relative one level up, so "x.ld" becomes
                        // "../x.ld".
                        environment.FirstChild.InnerText += ToolchainUtilities.GetLinkerScriptFileSetting("../" + _miscellaneousValue);
                    }
                }

                document.Save(_newStartEnvConfFilePath);
            }
        }
    }
}
