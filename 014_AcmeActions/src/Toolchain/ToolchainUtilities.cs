/*
 * Helper methods for reading toolchain settings from XML. They convert option ids to property ids
 * and pick the node for a named IDE configuration, reusing the executor's name match. They also
 * build and strip linker script flags and gather options into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Acme.Utils;

namespace Acme.Actions.Toolchain
{
    public static class ToolchainUtilities
    {

        #region Public Methods
        /// <summary>
        /// An extension method: an id of "gcc_opt_level" becomes "gcc.opt.level".
        /// </summary>
        public static String GetStudioToolchainPropertyId(this XmlNode startToolchainProperty)
        {
            return startToolchainProperty.Attributes["id"].Value.Replace("_", ".");
        }

        public static XmlDocument LoadDocument(String path)
        {

            var document = new System.Xml.XmlDocument();
            document.Load(path);
            return document;
        }

        public static String GetLinkerScriptFileSetting(string fileName)
        {
            // For "app.ld" this gives -T"app.ld".
            string setting = "-T\"" + fileName + "\"";
            return setting;
        }

        public static String RemoveExistingLinkerscriptpath(String miscellaneousSettings)
        {
            // For -O2 -T"app.ld" the pattern matches -T"app.ld", leaving "-O2 " and then "-O2"
            // after Trim.
            String newSettings = System.Text.RegularExpressions.Regex.Replace(miscellaneousSettings, "-T.*.ld\"*", string.Empty);
            return newSettings.Trim();
        }

        public static String GetDefaultToolchainSettingsFilePath(IAcmeProject project)
        {
            dynamic projectObject = project.Project.Object;
            // Gives an empty string when the project has no automation object.
            string activeProject = (projectObject != null) ? projectObject.ProjectFolder + "\\Default.xml" : "";
            return activeProject;
        }

        public static XmlNode GetSingleNode(XmlNodeList xmlNodeList, string configurationName, string xPath)
        {
            XmlNode returnNode = null;
            foreach (XmlNode node in xmlNodeList)
            {
                // The last node named like the IDE configuration gives the result, or null when
                // none matches.
                if (ToolchainModifyActionExecutor.CanApplyToIDEConfiguration(node, configurationName))
                    returnNode = node.SelectSingleNode(xPath);
            }
            // A later match whose xPath finds nothing resets the result to null.
            return returnNode;
        }

        /// <summary>
        /// Existing keys are kept, so the first option with a given id wins; the same dictionary is
        /// changed and returned.
        /// </summary>
        public static Dictionary<string, string> AddSettingsToDictionary(Dictionary<string, string> dictionary, XmlNodeList optionsList)
        {
            foreach (XmlNode option in optionsList)
            {
                string key = ToolchainUtilities.GetStudioToolchainPropertyId(option);
                if (!dictionary.ContainsKey(key))
                    dictionary.Add(key, option.InnerText);
            }
            return dictionary;
        }
        #endregion
    }
}
