using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fdk.Common;
using Fdk.Common.FdkManifest;
using Fdk.DataProvider.DataModel.AsfXml;

namespace Fdk.MetaGenerator.AsfXmlGenerators
{
    /// <summary>
    /// Generates an XML element based on the corresponding XML selection
    /// </summary>
    public abstract class AsfXmlGeneratorBase : IAsfXmlGenerator
    {
        /// <summary>
        /// Lets expose the current project
        /// </summary>
        protected readonly IEnvDteProject Project;

        /// <summary>
        /// Base constructor that is used to perform basic tasksand initial configurations.
        /// </summary>
        /// <param name="asfXmlGeneratorState">A state object that can be used to transfer information between AsfXmlGenerator's</param>
        protected AsfXmlGeneratorBase(AsfXmlGeneratorState asfXmlGeneratorState)
        {
            // The state is kept whole so that every helper below reads the same project, device
            // and framework configuration.
            State = asfXmlGeneratorState;
            Project = asfXmlGeneratorState.Project;
        }

        /// <summary>
        /// Derived classes shall override this method and return the 
        /// corresponding XML element
        /// </summary>
        /// <returns>XML representation</returns>
        public abstract IAsfXmlElement GetAsfXmlElementInstance();

        /// <summary>
        /// Used to retrieve the whole correspond Xml element for a certain instance of classes that
        /// extend the base AsfXmlGenerator abstract class
        /// </summary>
        /// <returns>The xml representation</returns>
        public IAsfXmlElement GetAsfXmlElement()
        {
            // Non-virtual entry point, so callers always go through the derived generator's single
            // override.
            return GetAsfXmlElementInstance();
        }

        /// <summary>
        /// Holds the state data for AsfXmlGenerator types objects
        /// </summary>
        public AsfXmlGeneratorState State { get; set; }

        #region Create ASf Xml SubModules

        /// <summary>
        /// Retrieves the external dependencies (=config files should be modified in solution)
        /// </summary>
        /// <returns>A list of external dependencies (currently configfiles only)</returns>
        protected List<IAsfXmlElement> GetExternalDependencies()
        {
            // One external require per selected option, keyed by the option key, with the content
            // id lower-cased so that ids match regardless of case.
            var externalDependencies = State.SelectedProjectFrameworkConfig.SelectedOptions.ToList().Select(
                moduleActionItem =>
                    new AsfXmlExternalRequireElement(moduleActionItem.Key, moduleActionItem.Value.ContentId.ToLower())).
                Cast<IAsfXmlElement>().
                ToList();
            return externalDependencies;
        }

        /// <summary>
        /// Retrieves the device support element
        /// </summary>
        /// <returns>A list containing only one element representing the module's device support</returns>
        protected List<IAsfXmlElement> GetDeviceSupportElements()
        {
            var deviceSupportElements = new List<IAsfXmlElement>();
            var deviceSupportElement = new AsfXmlDeviceSupportElement(State.Device);
            deviceSupportElements.Add(deviceSupportElement);
            return deviceSupportElements;
        }

        /// <summary>
        /// Retrieves the info elements related to a module
        /// </summary>
        /// <returns>A list of info elements</returns>
        protected List<IAsfXmlElement> GetInfoElements()
        {
            var infoElements = new List<IAsfXmlElement>();
            // The description entry is always emitted, even when the manifest description is
            // empty, whereas the keyword entries below are added only when their text is
            // non-empty.
            var descriptionInfoElement = new AsfXmlInfoElement("description", "summary")
            {
                Value = State.FdkManifestInfo.Description,
            };
            infoElements.Add(descriptionInfoElement);


            if (!string.IsNullOrEmpty(State.FdkManifestInfo.Kits))
            {
                infoElements.Add(ConstructProjectKeyWordElement("kit", State.FdkManifestInfo.Kits));
            }

            if (!string.IsNullOrEmpty(State.FdkManifestInfo.Categories))
            {
                infoElements.Add(ConstructProjectKeyWordElement("category", State.FdkManifestInfo.Categories));
            }

            if (!string.IsNullOrEmpty(State.FdkManifestInfo.Technologies))
            {
                // Only technologies are treated as a comma separated list, so "a, ,b" gives two
                // keywords and the blank entry is dropped. Kits and categories stay one keyword
                // each even if they contain commas.
                infoElements.Add(ConstructProjectKeyWordElement("technology", State.FdkManifestInfo.Technologies, true));
            }

            return infoElements;
        }

        private static AsfXmlInfoElement ConstructProjectKeyWordElement(string categoryName, string keywordInputString, bool hasMultipleValues = false)
        {
            var keyWordElements = new List<IAsfXmlElement>();
            if (hasMultipleValues)
            {
                var splitKeys = keywordInputString.Split(',');
                foreach (var splitKey in splitKeys)
                {
                    // Blank pieces are skipped, but kept pieces are passed untrimmed, so " b"
                    // keeps its leading space.
                    if (string.IsNullOrWhiteSpace(splitKey.Trim()))
                    {
                        continue;
                    }

                    var keyWordElement = new AsfXmlKeyWordElement(splitKey);
                    keyWordElements.Add(keyWordElement);
                }

            }
            else
            {
                var keyWordElement = new AsfXmlKeyWordElement(keywordInputString);
                keyWordElements.Add(keyWordElement);
            }

            return new AsfXmlInfoElement("keyword", categoryName, keyWordElements);
        }

        /// <summary>
        /// Retrieves the help elements (documentation, getting started guide, release)
        /// </summary>
        /// <returns>A list of help elements</returns>
        protected IList<IAsfXmlElement> GetAsfXmlHelpElements()
        {
            var helpBuildElements = new List<IAsfXmlElement>();


            if (!string.IsNullOrEmpty(State.FdkManifestInfo.Documentation))
            {
                helpBuildElements.Add(new AsfXmlBuildElement(AsfXmlBuildType.OnlineHelp, State.FdkManifestInfo.Documentation)
                {
                    BuildSubType = AsfXmlBuildSubType.Help
                });
            }
            // A getting started entry is always present; a null guide becomes an empty path rather
            // than dropping the element.
            helpBuildElements.Add(State.FdkManifestInfo.GettingStartedGuide != null
                ? new AsfXmlBuildElement(AsfXmlBuildType.OfflineHelp, State.FdkManifestInfo.GettingStartedGuide)
                {
                    BuildSubType = AsfXmlBuildSubType.Help
                }
                : new AsfXmlBuildElement(AsfXmlBuildType.OfflineHelp, string.Empty)
                {
                    BuildSubType = AsfXmlBuildSubType.Help
                });

            return helpBuildElements;
        }

        /// <summary>
        /// Retrieves the gui flag that indicated that the module should be moved to the root of ASF project tree
        /// </summary>
        /// <returns>A list of info elements</returns>
        protected List<IAsfXmlElement> GetMoveToRootElement()
        {
            var moveToRootInfoElements = new List<IAsfXmlElement>();
            var moveToRootElement = new AsfXmlInfoElement("gui-flag", "move-to-root");

            moveToRootInfoElements.Add(moveToRootElement);
            return moveToRootInfoElements;
        }

        /// <summary>
        /// Retrieves the files that are defined in the .csproj file
        /// </summary>
        /// <returns>A list of build elements</returns>
        protected List<IAsfXmlElement> GetAsfXmlBuildElements()
        {
            var buildElements = new List<IAsfXmlElement>();
            // Ignored files are filtered out first, so the loop below only sees files meant for
            // distribution.
            var userAddedFiles = GetUserAddedFiles();
            string prefix = Project.ProjectDirectory;

            foreach (var pair in userAddedFiles.ProjectItems)
            {
                var fullPath = pair.Key;
                // Files missing on disk and any asf.xml (compared without regard to case) are
                // never listed as build elements.
                if (!Project.DoesFileExist(fullPath) || (string.Compare(Path.GetFileName(fullPath), "asf.xml",
                        true) == 0))
                {
                    continue;
                }

                // avoid generation empty build elements
                AsfXmlBuildType buildType;
                AsfXmlBuildSubType subType;
                GetBuildTypeAndSubtype(fullPath, Project, pair.Value, out buildType, out subType);
                // None marks libraries already given to the toolchain, which would otherwise be
                // listed twice.
                if (buildType == AsfXmlBuildType.None)
                {
                    continue;
                }

                // Paths are made relative to the project directory. Replace removes every
                // occurrence of the prefix, not only a leading one, and the trim drops the
                // separator left behind, e.g. "C:\p\src\a.c" with prefix "C:\p" becomes "src\a.c".
                fullPath = fullPath.Replace(prefix, "").Trim('\\', '/');
                var buildElement = new AsfXmlBuildElement(buildType, fullPath);
                buildElement.BuildSubType = subType;

                buildElements.Add(buildElement);
            }

            return buildElements;
        }

        /// <summary>
        /// Determines the build type and sub type of a given projects item
        /// </summary>
        /// <param name="fileFullPath">full path of the file</param>
        /// <param name="project">project of the file</param>
        /// <param name="isBuildActionCompile">If the build action of file is marked as compile in project file </param>
        /// <param name="buildType">The build type</param>
        /// <param name="subType">The build-sub-type</param>
        private static void GetBuildTypeAndSubtype(string fileFullPath, IEnvDteProject project, bool isBuildActionCompile, out AsfXmlBuildType buildType, out AsfXmlBuildSubType subType)
        {
            // Extension matching ignores case, so ".C" and ".S" are treated like ".c" and ".s".
            var extension = Path.GetExtension(Path.GetFileName(fileFullPath));
            subType = AsfXmlBuildSubType.None;
            switch (extension.ToLower())
            {
                case ".c":
                case ".cpp":
                {
                        // Sources not marked as compile are still shipped, but as plain files
                        // instead of compiled units.
                        if (isBuildActionCompile)
                        {
                            buildType = AsfXmlBuildType.CSource;
                        }
                        else
                        {
                            buildType = AsfXmlBuildType.Distribute;
                            subType = AsfXmlBuildSubType.File;
                        }
                    break;
                }
                case ".s":
                {
                        if (isBuildActionCompile)
                        {
                            buildType = AsfXmlBuildType.AsmSource;
                        }
                        else
                        {
                            buildType = AsfXmlBuildType.Distribute;
                            subType = AsfXmlBuildSubType.File;
                        }
                    break;
                }
                case ".h":
                {
                        buildType = AsfXmlBuildType.HeaderFile;
                        break;
                }
                case ".a":
                case ".lib":
                {
                        // Only libraries not already named in the toolchain settings are listed as
                        // files.
                        if (project.IsLibSpecifiedInToolChain(fileFullPath))
                        {
                            buildType = AsfXmlBuildType.None;
                        }
                        else
                        {
                            buildType = AsfXmlBuildType.Distribute;
                            subType = AsfXmlBuildSubType.File;
                        }
                    break;
                }
                case ".lds":
                {
                    buildType = AsfXmlBuildType.LinkerConfig;
                    subType = AsfXmlBuildSubType.Script;
                    break;
                }
                case ".inf":
                {
                        buildType = AsfXmlBuildType.Distribute;
                        subType = AsfXmlBuildSubType.File;
                        break;
                }
                // Any unknown extension, including files with no extension, is shipped as a plain
                // file.
                default:
                {
                        buildType = AsfXmlBuildType.Distribute;
                        subType = AsfXmlBuildSubType.File;
                        break;
                }
            }
        }

        private ProjectItemsInfo GetUserAddedFiles()
        {
            var ignoreFileRuleSet = GetIgnoreFileRuleSet();
            // The project's item collection is changed in place; the ignored keys are collected
            // into a list first so the dictionary is not modified while it is being enumerated.
            var result = Project.ProjectItemsInfo;
            var ignoredFiles =
                result.ProjectItems.Where(projectItem => ignoreFileRuleSet.Execute(projectItem.Key))
                    .Select(projectItem => projectItem.Key)
                    .ToList();
            foreach (var userAddedFile in ignoredFiles)
            {
                result.ProjectItems.Remove(userAddedFile);
            }

            return result;
        }

        /// <summary>
        /// Retrieves the ignore file rule set for a certain project
        /// </summary>
        /// <returns>A ignore file rule set containing all ignore rules</returns>
        protected IgnoreFileRuleSet GetIgnoreFileRuleSet()
        {
            // A file is dropped when any one of these rules matches it. The license file name
            // comes from the manifest, so changing it there changes what is excluded.
            var ignoreFileRuleSet = new IgnoreFileRuleSet(new List<IgnoreFileRule>
            {
                new IgnoreFilesFromDistributionRule(Project),
                new IgnoreFilesFromFolderRule(Project.ProjectDirectory + @"\VSIX"),
                new IgnoreFilesWithNameRule("asf.h"),
                new IgnoreFilesWithNameRule("extension.xdkmanifest"),
                new IgnoreFilesWithNameRule(State.FdkManifestInfo.License)
            });

            return ignoreFileRuleSet;
        }

        #endregion
    }
}
