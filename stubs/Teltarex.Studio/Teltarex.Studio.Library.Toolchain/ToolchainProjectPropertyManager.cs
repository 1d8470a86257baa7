// Stand-in for the IDE (Teltarex Studio host): reads and writes the toolchain settings XML of a project
// (<root><key>value</key><key><ListValues><Value>v</Value>...</ListValues></key>...</root>).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Teltarex.Studio.Library.Toolchain
{
    public static class ToolchainProjectPropertyManager
    {
        private const string RootName = "ToolchainSettings";

        public static ToolchainProperties GetProjectProperties(string toolchainSettings, IToolchainOptionsXmlTemplateProvider templateProvider, Dictionary<string, string> replacements)
        {
            var properties = new ToolchainProperties();
            if (string.IsNullOrEmpty(toolchainSettings))
            {
                return properties;
            }
            foreach (XElement element in XElement.Parse(toolchainSettings).Elements())
            {
                XElement list = element.Element("ListValues");
                if (list != null)
                {
                    properties.SetProperty(element.Name.LocalName, list.Elements("Value").Select(v => Replace(v.Value, replacements)).ToList());
                }
                else
                {
                    properties.SetProperty(element.Name.LocalName, Replace(element.Value, replacements));
                }
            }
            return properties;
        }

        public static string GetModifiedPropertyXml(ToolchainProperties properties, IToolchainOptionsXmlTemplateProvider templateProvider)
        {
            var root = new XElement(RootName);
            foreach (var property in properties.Properties)
            {
                root.Add(property.Value.Count == 1
                    ? new XElement(property.Key, property.Value[0])
                    : new XElement(property.Key, new XElement("ListValues", property.Value.Select(v => new XElement("Value", v)))));
            }
            return root.ToString();
        }

        private static string Replace(string value, Dictionary<string, string> replacements)
        {
            return replacements == null ? value : replacements.Aggregate(value, (current, pair) => current.Replace(pair.Key, pair.Value));
        }
    }
}
