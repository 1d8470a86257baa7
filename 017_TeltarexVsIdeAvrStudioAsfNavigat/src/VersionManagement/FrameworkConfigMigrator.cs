/*
 * Migrates a project's Framework.config into the framework configuration stored with the project,
 * then updates that configuration. Migrate runs three steps in a fixed order. First it copies the
 * root XML of Framework.config from the project folder into the project. Next it sets the ASF
 * version from the first imported file's framework version. Last it gives "com.teltarex" options
 * without a content id the ASF content id and writes the result through the EnvDTE project. The
 * two later steps read the configuration through GetProjectFrameworkConfig only after the import
 * has run.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement
{
    using System;
    using System.IO;
    using System.Linq;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using System.Collections.Generic;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
    using System.Xml;

    public class FrameworkConfigMigrator
    {
        private readonly AsfProject project;
        private readonly string distributionId;

        public FrameworkConfigMigrator(AsfProject project, string distributionId)
        {
            this.distributionId = distributionId;
            this.project = project;
        }

        /// <summary>
        /// If a step throws, the steps after it do not run.
        /// </summary>
        public void Migrate()
        {
            ImportFrameworkConfigIntoProject();
            SetAsfVersionIfAvailable();
            UpdateOptionsWithRemoteId();
        }

        private void SetAsfVersionIfAvailable()
        {
            var frameworkVersion = this.GetFrameworkVersionFromAnyFrameworkConfigFile();

            if (string.IsNullOrEmpty(frameworkVersion))
            {
                return;
            }

            // Only a value with exactly one hyphen yields a version, the part before it; e.g. "3.5-1" gives "3.5", while
            // "3.5" or "3-5-1" leave the version unset.
            var asfVersion = GetMajorVersion(frameworkVersion);

            if (string.IsNullOrEmpty(asfVersion))
            {
                return;
            }

            this.project.SetAsfVersionText(asfVersion);
        }

        private string GetFrameworkVersionFromAnyFrameworkConfigFile()
        {
            var files = this.project
                      .GetProjectFrameworkConfig()
                      .ImportedFiles;

            // With no imported files the version is empty and SetAsfVersionIfAvailable leaves the
            // project unchanged.
            if (!files.Any())
            {
                return string.Empty;
            }

            // Only the first entry is consulted, in the dictionary's enumeration order.
            return files.First().Value.FrameworkVersion;
        }

        private void ImportFrameworkConfigIntoProject()
        {
            var fullPathToFrameworkConfig = Path.Combine(this.project.ProjectFolder, "Framework.config");
            var doc = new XmlDocument();

            // Load throws if the file is missing or is not well-formed XML, which stops Migrate
            // before any other step.
            doc.Load(fullPathToFrameworkConfig);

            // OuterXml of the root element leaves out any XML declaration or content outside the
            // root.
            var fileContents = doc.DocumentElement.OuterXml;

            this.project.SetAppBuilderFrameworkConfigXml(fileContents);
        }

        private static string GetMajorVersion(string frameworkVersion)
        {
            var array = frameworkVersion.Split('-');
            if (array.Length != 2)
            {
                return string.Empty;
            }

            return array[0];
        }


        private void UpdateOptionsWithRemoteId()
        {
            var fc = this.project.GetProjectFrameworkConfig();
            IDictionary<string, ModuleActionItem> selectedOptions = new Dictionary<string, ModuleActionItem>();

            foreach (var pair in fc.SelectedOptions)
            {
                // Only options whose key starts with "com.teltarex", in any case, and which have
                // no content id are rewritten with the ASF content id; the action type and config
                // value are kept.
                if (pair.Key.ToLower().StartsWith("com.teltarex") &&
                      string.IsNullOrEmpty(pair.Value.ContentId))
                {
                    var moduleActionItem = new ModuleActionItem(pair.Key, GlobalNames.AsfContentId, pair.Value.ActionType);
                    moduleActionItem.ConfigValue = pair.Value.ConfigValue;                    
                    selectedOptions[pair.Key] = moduleActionItem;
                }
                else
                {
                    // All other options are copied unchanged under their original keys.
                    selectedOptions.Add(pair);
                }
            }

            // The whole option dictionary is replaced before the config is written.
            fc.SelectedOptions = selectedOptions;
            ProjectFrameworkConfigWriter.Write(fc, this.project.GetEnvDteProject());
        }
    }
}
