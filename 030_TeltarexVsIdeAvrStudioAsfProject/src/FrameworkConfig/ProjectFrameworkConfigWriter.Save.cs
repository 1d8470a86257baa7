/*
 * Serializes a ProjectFrameworkConfig into the framework-data XML that the reader parses, and
 * stores it on the project. GetXML builds a root with no namespace and adds the list,
 * documentation and dependencies children. It then appends project and board elements when present
 * and fills the lists from the config's dictionaries. Write checks the config, delegates to
 * WriteToProject to serialize the document and hand the text to the project, and wraps failures in
 * an Exception built from a resource message.
 */
using System;
using System.Xml.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Utils;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig {
	public static class ProjectFrameworkConfigWriter {
		/// <summary>
		/// A null config raises an ArgumentNullException that the catch below immediately wraps, so
		/// callers see the generic Exception type.
		/// </summary>
		public static void Write(ProjectFrameworkConfig frameworkConfig, EnvDTE.Project project) {
			var frameworkConfigFileName = string.Empty;
			try {
				if (frameworkConfig == null) {
					throw new ArgumentNullException("frameworkConfig");
				}

				WriteToProject(frameworkConfig, project);
			}
			catch (Exception exp) {
				throw new Exception(string.Format(Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Properties.Resources.CouldNotWriteToFrameworkConfigurationFile, frameworkConfigFileName ?? string.Empty, exp.Message), exp.InnerException);
			}
		}

		/// <summary>
		/// The documentation and offline-documentation elements are emitted unconditionally, with
		/// an empty help attribute when the URL or path is null. The list elements are emitted even
		/// when they have no children.
		/// </summary>
		public static XDocument GetXML(ProjectFrameworkConfig frameworkConfig) {

            XDocument asfDocument = new XDocument();
            XElement asfProjectElement = new XElement("framework-data");
            asfDocument.Add(asfProjectElement);

            XElement optionsElement = new XElement("options");
            XElement configsElement = new XElement("configurations");
			XElement dependencies =new XElement("dependencies");
            XElement filesElement = new XElement("files");
            XElement linkElement = new XElement("documentation", new XAttribute("help", frameworkConfig.HelpFileUrl ?? string.Empty));
			XElement offlineDocElement = new XElement("offline-documentation", new XAttribute("help", frameworkConfig.HelpFilePath??string.Empty));

            asfProjectElement.Add(optionsElement);
            asfProjectElement.Add(configsElement);
            asfProjectElement.Add(filesElement);
            asfProjectElement.Add(linkElement);
			asfProjectElement.Add(offlineDocElement);
			asfProjectElement.Add(dependencies);

			// Project and board elements follow the list elements; the reader finds children by
			// name, so their position does not matter when reading back.
			if (frameworkConfig.ProjectInfo != null) {
				AddProjectInfo(frameworkConfig.ProjectInfo, asfProjectElement);
			}
			if (frameworkConfig.BoardInfo != null) {
				AddBoardInfo(frameworkConfig.BoardInfo, asfProjectElement);
			}

			frameworkConfig.SelectedOptions.Values.ForEach(selectedOptionInfo => {
                AddSelectedOption(selectedOptionInfo, optionsElement);
            });

			frameworkConfig.ImportedFiles.Values.ForEach(importedFileInfo => {
                AddImportedFileInfo(importedFileInfo, filesElement);
            });

			frameworkConfig.ConfigurationInfo.Values.ForEach(configuration =>
			{
				AddConfigurationInfos(configuration, configsElement);
			});

			frameworkConfig.ExtensionsUsed.Values.ForEach(dependency => {
				AddDependentExtensionsInfos(dependency, dependencies);
			});
			return asfDocument;
		}

		private static void AddProjectInfo(ProjectInfo projectInfo,  XElement frameworkDataElement) {

			// A null ConfigValue becomes a null content item, which XElement skips, so the config
			// attribute is omitted; the reader then yields an empty ConfigValue.
			XElement projectElement = new XElement(
                    "project", 
                    new XAttribute("id", projectInfo.Id), 
                    new XAttribute("value", projectInfo.ActionType), 
                    projectInfo.ConfigValue == null ? null : new XAttribute("config", projectInfo.ConfigValue),
					new XAttribute("content-id", projectInfo.ContentId));

			frameworkDataElement.Add(projectElement);
		}

		private static void AddBoardInfo(ProjectInfo projectInfo, XElement frameworkDataElement) {

			// Same shape as the project element, under the board name that ReadBoardInfo looks
			// for.
			XElement projectElement = new XElement(
                    "board", 
                    new XAttribute("id", projectInfo.Id), 
                    new XAttribute("value", projectInfo.ActionType), 
                    projectInfo.ConfigValue == null ? null : new XAttribute("config", projectInfo.ConfigValue),
					new XAttribute("content-id", projectInfo.ContentId));

			frameworkDataElement.Add(projectElement);
		}

		private static void WriteToProject(ProjectFrameworkConfig frameworkConfig, EnvDTE.Project project) {

			var xmlDocument = GetXML(frameworkConfig);

			// XDocument.ToString emits the tree without an XML declaration, which XElement.Parse
			// in the reader accepts.
			project.SetAppBuilderFrameworkConfigXml(xmlDocument.ToString());
		}

		private static void AddSelectedOption(ModuleActionItem selectedOptionInfo, XContainer optionsElement) {
			// The value attribute takes ActionType's string form, which the reader matches against
			// add and remove case-insensitively. A user-entered value kept in ConfigValue travels
			// in the config attribute.
			var e = new XElement("option", new XAttribute("id", selectedOptionInfo.ModuleId), new XAttribute("value", selectedOptionInfo.ActionType), selectedOptionInfo.ConfigValue == null ? null : new XAttribute("config", selectedOptionInfo.ConfigValue), new XAttribute("content-id", selectedOptionInfo.ContentId));
			optionsElement.Add(e);
		}

		private static void AddImportedFileInfo(ProjectFrameworkConfigImportedFileInfo importedFileInfo, XElement importedFilesElement) {
            // changed is written with bool.ToString, giving True or False, which the reader parses
            // back into IsChanged.
            var e = new XElement("file", 
                new XAttribute("path", importedFileInfo.ProjectItemPath),
                new XAttribute("framework", importedFileInfo.FrameworkId),
                new XAttribute("version", importedFileInfo.FrameworkVersion),
                new XAttribute("source", importedFileInfo.FrameworkSourcePath),
                new XAttribute("changed", importedFileInfo.IsChanged.ToString()),
				new XAttribute("content-id", importedFileInfo.ContentId)
			);

			importedFilesElement.Add(e);
		}

		private static void AddConfigurationInfos(ConfigurationOption configuration,XElement configurations) {
            // default is always written, so the reader falls back to value only for XML that lacks
            // it.
            var e = new XElement("configuration",
                new XAttribute("key", configuration.Key),
                new XAttribute("value", configuration.Val),
                new XAttribute("default", configuration.DefaultVal),
				new XAttribute("content-id", configuration.ContentId)
            );

			configurations.Add(e);
		}

		private static void AddDependentExtensionsInfos(ProjectFrameworkConfigExtensionInfo configuration, XElement configurations) {
			// The element and attribute names match what ReadExtensionInfo looks for under
			// dependencies.
			var e = new XElement("content-extension",
				new XAttribute("eid", configuration.Eid),
				new XAttribute("uuidref", configuration.Uuidref),
				new XAttribute("version", configuration.Version)
			);

			configurations.Add(e);
		}
	}
}
