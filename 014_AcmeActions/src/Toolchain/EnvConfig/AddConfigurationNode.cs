/*
 * Adds one configuration element, carrying the IDE name and a given configuration name, under
 * /environment/configurations in an env_conf XML file, with empty linker-config and
 * compiler-config children. Each call loads the file from disk, edits it and saves it back to the
 * same path, so repeated calls add one element each.
 */
using System.Xml;

namespace Acme.Actions.Toolchain.EnvConfig
{
    internal class AddConfigurationNode
    {
        private string _envConfPath;
        public AddConfigurationNode(string envConfPath)
        {
            _envConfPath = envConfPath;
        }

        /// <summary>
        /// The argument is dynamic, so its Name member is read at run time. An object without Name
        /// fails only when this line runs.
        /// </summary>
        public void AddConfiguration(dynamic configuration)
        {
            var document = ToolchainUtilities.LoadDocument(_envConfPath);
            // The file must already hold /environment/configurations, because the new element is
            // appended to it.
            var configurations = document.SelectSingleNode("/environment/configurations");
            var node = CreateNode(document, "configuration");
            var environmentAttribute = CreateAttribute(document, "environment", Utils.Global.IdeName);
            XmlAttribute nameAttribute = CreateAttribute(document, "name", configuration.Name);
            node.Attributes.Append(environmentAttribute);
            node.Attributes.Append(nameAttribute);
            configurations.AppendChild(node);

            var linkerNode = CreateNode(document, "linker-config");
            var compilerNode = CreateNode(document, "compiler-config");
            node.AppendChild(linkerNode);
            node.AppendChild(compilerNode);
            document.Save(_envConfPath);
        }

        private XmlNode CreateNode(XmlDocument document, string name)
        {
            // A null namespace URI creates the element without a namespace.
            return document.CreateNode(XmlNodeType.Element, name, null);
        }

        private XmlAttribute CreateAttribute(XmlDocument document, string name, string value)
        {
            var attribute = document.CreateAttribute(name);
            attribute.Value = value;
            return attribute;
        }
    }
}
