/*
 * Turns the framework configuration XML stored with a project into a ProjectFrameworkConfig. The
 * public Read overloads either fetch that XML from the project's ASF counterpart or take it
 * directly, return an empty config when there is no XML, and rewrap any failure in an Exception
 * carrying a resource message. ReadFromStream parses the root once and hands it to one reader per
 * section. Each section reader looks up its child in the root's own namespace and fills its own
 * dictionary or property, so the order of these calls does not change the result. Dictionary
 * entries are keyed by one attribute, and the first element with a given key wins.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Utils;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig {
		public static class ProjectFrameworkConfigReader {
		/// <summary>
		/// An empty config comes back both when the project has no ASF counterpart and when that
		/// counterpart holds no framework XML.
		/// </summary>
		public static ProjectFrameworkConfig Read(EnvDTE.Project project) {
			try {
				string frameworkConfigProjectPropertiesXml = null;
				var asfProject = ProjectUtilities.GetAsfProject(project);
				if (asfProject != null) {
					frameworkConfigProjectPropertiesXml = asfProject.GetAppBuilderFrameworkConfigXml();
				}
				return frameworkConfigProjectPropertiesXml != null ? ReadFromStream(frameworkConfigProjectPropertiesXml) : new ProjectFrameworkConfig();
			}
			catch (Exception exp) {
				// Any failure, including malformed XML rejected by XElement.Parse, surfaces as a
				// generic Exception whose text is built from the resource format and the original
				// message.
				throw new Exception(string.Format(Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Properties.Resources.CouldNotReadFromFrameworkConfigurationData,exp.Message), exp.InnerException);
			}
		}

		/// <summary>
		/// A null string yields an empty config, while any other string, including an empty one,
		/// goes to the parser and so can fail.
		/// </summary>
		public static ProjectFrameworkConfig Read(string appBuilderFrameworkConfigProjectPropertiesXml) {
			try {
				return appBuilderFrameworkConfigProjectPropertiesXml != null ? ReadFromStream(appBuilderFrameworkConfigProjectPropertiesXml) : new ProjectFrameworkConfig();
			}
			catch (Exception exp) {
				throw new Exception(string.Format(Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Properties.Resources.CouldNotReadFrameworkConfigurationFromStream, exp.Message), exp.InnerException);
			}
		}

		private static ProjectFrameworkConfig ReadFromStream(string frameworkConfigProjectPropertiesXml) {
			// Child elements are matched in the root's namespace, so XML whose children share the
			// root's namespace reads the same whether or not that namespace is empty.
			XElement frameworkDataRoot = XElement.Parse(frameworkConfigProjectPropertiesXml);
			var frameworkConfig = new ProjectFrameworkConfig();

			ReadExtensionInfo(frameworkDataRoot, frameworkConfig);

			//<options>
			ReadOptionElements(frameworkDataRoot, frameworkConfig);

			ReadConfigurationInfo(frameworkDataRoot, frameworkConfig);

			ReadFileElements(frameworkDataRoot, frameworkConfig);

			ReadDocumentationLinkElement(frameworkDataRoot, frameworkConfig);

			ReadOfflineDocumentationElement(frameworkDataRoot, frameworkConfig);

			ReadProjectInfo(frameworkDataRoot, frameworkConfig);

			ReadBoardInfo(frameworkDataRoot, frameworkConfig);

			return frameworkConfig;
		}

       	/// <summary>
       	/// ProjectInfo is left untouched when there is no project element.
       	/// </summary>
       	private static void ReadProjectInfo(XElement frameworkDataRoot, ProjectFrameworkConfig frameworkConfig) {
			var frameworkDataNamespace = frameworkDataRoot.Name.Namespace;
			var projectElement = frameworkDataRoot.Element(frameworkDataNamespace + "project");
			if (projectElement != null) {
				frameworkConfig.ProjectInfo = ReadProjectInfoAttributes(projectElement);
			}
		}

		/// <summary>
		/// A board element has the same attribute shape as a project element and goes through the
		/// same attribute parser.
		/// </summary>
		private static void ReadBoardInfo(XElement frameworkDataRoot, ProjectFrameworkConfig frameworkConfig) {
			var frameworkDataNamespace = frameworkDataRoot.Name.Namespace;
			var projectElement = frameworkDataRoot.Element(frameworkDataNamespace + "board");
			if (projectElement != null) {
				frameworkConfig.BoardInfo = ReadProjectInfoAttributes(projectElement);
			}
		}

		/// <summary>
		/// Collects content-extension children of dependencies into ExtensionsUsed; the Count check
		/// only skips an empty loop.
		/// </summary>
		private static void ReadExtensionInfo(XElement frameworkDataRoot, ProjectFrameworkConfig frameworkConfig) {
			XNamespace frameworkDataNamespace = frameworkDataRoot.Name.Namespace;
			var optionsListNode = frameworkDataRoot.Element(frameworkDataNamespace + "dependencies");
			if (optionsListNode != null) {
				var optionNodes = from elem in optionsListNode.Elements(frameworkDataNamespace + "content-extension")
								  select elem;
				if (optionNodes.Count() > 0) {
					optionNodes.ForEach(elementFile => {
						AddDependentFdkExtensionToProjectFrameworkSettings(elementFile, frameworkConfig);
					});
				}
			}
		}

		/// <summary>
		/// The value attribute is compared case-insensitively: true or add gives Add, and false,
		/// none or remove gives Remove. Any other text also gives Add, but unlike options it is not
		/// copied into ConfigValue. For example, value="NONE" yields Remove, and value="yes" yields
		/// Add with ConfigValue taken from the config attribute. A missing config attribute leaves
		/// ConfigValue as an empty string rather than null.
		/// </summary>
		private static ProjectInfo ReadProjectInfoAttributes(XElement elementOptionsParent) {
			var id = elementOptionsParent.AttributeValue("id");
			var value = elementOptionsParent.AttributeValue("value");
			string config = string.Empty;
            if(elementOptionsParent.Attribute("config")!= null)
                config = elementOptionsParent.AttributeValue("config");
			string contentId = GetContentId(elementOptionsParent);

			ModuleSelectionActionType actionType = ModuleSelectionActionType.Add;
			if (string.Compare(value, "true", true) == 0 || string.Compare(value, "add", true) == 0) {
				actionType = ModuleSelectionActionType.Add;
			}
			else if (string.Compare(value, "false", true) == 0 || string.Compare(value, "none", true) == 0 || string.Compare(value, "remove", true) == 0) {
				actionType = ModuleSelectionActionType.Remove;
			}
			ProjectInfo projectInfo = new ProjectInfo(id, contentId) { ActionType = actionType, ConfigValue = config };

			return projectInfo;
		}

		/// <summary>
		/// Each option child under options becomes a ModuleActionItem in SelectedOptions.
		/// </summary>
		private static void ReadOptionElements(XElement frameworkDataRoot, ProjectFrameworkConfig frameworkConfig) {
			XNamespace frameworkDataNamespace = frameworkDataRoot.Name.Namespace;
			var optionsListNode = frameworkDataRoot.Element(frameworkDataNamespace + "options");
			if (optionsListNode != null) {
				var optionNodes = from elem in optionsListNode.Elements(frameworkDataNamespace + "option")
								  select elem;
				if (optionNodes.Count() > 0) {
					optionNodes.ForEach(elementOption => {
						AddOptionToProjectFrameworkSettings(elementOption, frameworkConfig);
					});
				}
			}
		}

		/// <summary>
		/// Each configuration child under configurations becomes a ConfigurationOption in
		/// ConfigurationInfo.
		/// </summary>
		private static void ReadConfigurationInfo(XElement frameworkDataRoot, ProjectFrameworkConfig frameworkConfig) {
			XNamespace frameworkDataNamespace = frameworkDataRoot.Name.Namespace;
			var configurationListNode = frameworkDataRoot.Element(frameworkDataNamespace + "configurations");
			if (configurationListNode != null) {
				var configNodes = from elem in configurationListNode.Elements(frameworkDataNamespace + "configuration")
								  select elem;
				if (configNodes.Count() > 0) {
					configNodes.ForEach(elementFile => {
						AddConfigToProjectFrameworkSettings(elementFile, frameworkConfig);
					});
				}
			}

		}

		/// <summary>
		/// Each file child under files becomes an imported-file entry in ImportedFiles.
		/// </summary>
		private static void ReadFileElements(XElement frameworkDataRoot, ProjectFrameworkConfig frameworkConfig) {
			var filesListNode = frameworkDataRoot.Element(frameworkDataRoot.Name.Namespace + "files");
			if (filesListNode != null) {
				var fileNodes = from elem in filesListNode.Elements(frameworkDataRoot.Name.Namespace + "file")
								select elem;
				if (fileNodes.Count() > 0) {
					fileNodes.ForEach(elementFile => {
						AddFileToProjectFrameworkSettings(elementFile, frameworkConfig);
					});
				}
			}
		}

		/// <summary>
		/// HelpFileUrl is assigned on both paths, with string.Empty passed as the fallback when the
		/// element or its help attribute is missing.
		/// </summary>
		private static void ReadDocumentationLinkElement(XElement frameworkDataRoot, ProjectFrameworkConfig config) {
			var docNode = frameworkDataRoot.Element(frameworkDataRoot.Name.Namespace + "documentation");
			if (docNode != null) {
				config.HelpFileUrl = docNode.OptionalAttributeValue("help",string.Empty);
			}
			else {
				config.HelpFileUrl = string.Empty;
			}
		}
		/// <summary>
		/// Mirrors the documentation reader, but fills HelpFilePath from the offline-documentation
		/// element.
		/// </summary>
		private static void ReadOfflineDocumentationElement(XElement frameworkDataRoot, ProjectFrameworkConfig config) {
			var docNode = frameworkDataRoot.Element(frameworkDataRoot.Name.Namespace + "offline-documentation");
			if (docNode != null) {
				config.HelpFilePath = docNode.OptionalAttributeValue("help", string.Empty);
			}
			else {
				config.HelpFilePath = string.Empty;
			}
		}

		/// <summary>
		/// Uses the same value mapping as project data. The one difference is that unrecognised
		/// text is treated as a user-entered value and becomes the config.
		/// </summary>
		private static void AddOptionToProjectFrameworkSettings(XElement elementOption, ProjectFrameworkConfig frameworkConfig) {
			if (elementOption != null) {
				var moduleId = elementOption.AttributeValue("id");
				var value = elementOption.AttributeValue("value");
                string config = string.Empty;
                if (elementOption.Attribute("config") != null)
                    config = elementOption.AttributeValue("config");

				var contentId = GetContentId(elementOption);

				ModuleSelectionActionType selectionActionValue;
				if (string.Compare(value, "true", true) == 0 || string.Compare(value, "add", true) == 0) {
					selectionActionValue = ModuleSelectionActionType.Add;
				}
				else if (string.Compare(value, "false", true) == 0 || string.Compare(value, "none", true) == 0 || string.Compare(value, "remove", true) == 0) {
					selectionActionValue = ModuleSelectionActionType.Remove;
				}
				else {
					//It is a user input. If the config option is is user input then the config value can be "not valid integer" has to be handled later
					selectionActionValue = ModuleSelectionActionType.Add;
					// Example: value="16" with config="8" stores Add with ConfigValue "16", and
					// the config attribute is discarded.
					config = value;
				}

				// Options are keyed by module id, and a later option with the same id is ignored.
				// The Remove passed to the constructor is replaced by the initializer's
				// ActionType.
				if (!frameworkConfig.SelectedOptions.ContainsKey(moduleId))
					frameworkConfig.SelectedOptions.Add(moduleId,
														new ModuleActionItem(moduleId, contentId, ModuleSelectionActionType.Remove) {
															ActionType = selectionActionValue,
															ConfigValue = config
														}
														);
			}
		}

		/// <summary>
		/// An absent content-id attribute gives an empty string, so callers never receive null
		/// here.
		/// </summary>
		private static string GetContentId(XElement elementOption) {
		   return elementOption.Attribute("content-id") != null ? elementOption.AttributeValue("content-id") : string.Empty;
		}

		/// <summary>
		/// Example: value="4" with no default attribute gives DefaultVal "4", while default="2"
		/// gives "2".
		/// </summary>
		private static string GetDefaultValue(XElement elementConfig, string baseVal) {
			XAttribute defaultValueElem = elementConfig.Attribute("default");
			if (defaultValueElem == null) {
				return baseVal;
			} else {
				return defaultValueElem.Value;
			}
		}

		private static void AddConfigToProjectFrameworkSettings(XElement elementConfig, ProjectFrameworkConfig frameworkConfig) {
			if (elementConfig != null) {
				var key = elementConfig.AttributeValue("key");
				var val = elementConfig.AttributeValue("value");
				var contentId = GetContentId(elementConfig);
				var defaultVal = GetDefaultValue(elementConfig, val);
				ConfigurationOption configSettings = new ConfigurationOption() {ContentId= contentId, Key = key, Val = val, DefaultVal = defaultVal };
				// Configurations are keyed by the key attribute, and the first occurrence wins.
				if (!frameworkConfig.ConfigurationInfo.ContainsKey(key))
					frameworkConfig.ConfigurationInfo.Add(key, configSettings);
			}
		}

		private static void AddFileToProjectFrameworkSettings(XElement elementFile, ProjectFrameworkConfig frameworkConfig) {
			if (elementFile != null) {
				var path = elementFile.AttributeValue("path");
				var source = elementFile.AttributeValue("source");
				var version = elementFile.OptionalAttributeValue("version", string.Empty);
				var framework = elementFile.OptionalAttributeValue("framework", string.Empty);
				// changed is read as a bool with false as the fallback; the writer stores
				// IsChanged.ToString(), that is True or False.
				var changed = elementFile.OptionalAttributeValue("changed", false);
				var contentId = GetContentId(elementFile);

				// Files are keyed by project item path, and later duplicates are dropped whole,
				// including their source and version.
				if (!frameworkConfig.ImportedFiles.ContainsKey(path))
					frameworkConfig.ImportedFiles.Add(path, new ProjectFrameworkConfigImportedFileInfo() {
						ProjectItemPath = path,
						FrameworkSourcePath = source,
						FrameworkVersion = version,
						FrameworkId = framework,
						IsChanged = changed,
						ContentId = contentId
					}
				   );
			}
		}


		private static void AddDependentFdkExtensionToProjectFrameworkSettings(XElement elementFile, ProjectFrameworkConfig frameworkConfig) {
			if (elementFile != null) {
				var version = elementFile.AttributeValue("version");
				var eid = elementFile.AttributeValue("eid");
				var uuidref = elementFile.AttributeValue("uuidref");

				// Extensions are keyed by uuidref, so a duplicate uuidref with a different version
				// or eid is ignored.
				if (!frameworkConfig.ExtensionsUsed.ContainsKey(uuidref))
					frameworkConfig.ExtensionsUsed.Add(uuidref, new ProjectFrameworkConfigExtensionInfo() {
							Version = version,
							Eid = eid,
							Uuidref = uuidref
						}
				   );
			}
		}
	}
}
