namespace Acme.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DataModel.Model;
    using ActionInfo;
    using ActionInfo.Add;
    using ActionInfo.Remove;
    using ActionInfo.Backup;
    using Acme.Utils;
    using System.IO;
    using System.Xml;
    using Acme.Actions.Toolchain;
    using System.Collections;

    /// <summary>
    /// Static builder that turns pack information into ordered action lists; the caller runs each
    /// list in the order it is returned, so the position of every Add below is part of its
    /// behaviour.
    /// </summary>
    public static class AcmeActionBuilder
    {
        #region Variables
        /// <summary>
        /// Shared static state: every call to CopyEnvConfigFile or LoadEnvConfigFile overwrites
        /// this list, so concurrent builds for different projects would see each other's
        /// configurations.
        /// </summary>
        public static XmlNodeList envConfigurationsList;
        private static string _defaultfilePath;
        #endregion
        
        /// <summary>
        /// Computes Add task action list for the specified Add component event.
        /// </summary>
        /// <param name="newcmsispackInfo">The new pack information.</param>
        /// <param name="oldcmsispackInfo">The old pack information.</param>
        /// <param name="deviceDetails">The device details.</param>
        /// <param name="isReconfiguration">Whether the project is being reconfigured.</param>
        /// <param name="project">The project.</param>
        /// <returns>List of task actions</returns>
        public static IEnumerable<IComponentActionInfo> ComputeAddActions(CmsisPackInfo newcmsispackInfo, CmsisPackInfo oldcmsispackInfo, IDeviceDetails deviceDetails, bool isReconfiguration, IAcmeProject project)
        {
            // Create a list to hold the requested action information.
            var componentActionInfos = new List<IComponentActionInfo>();
            string rteComponentsVal = string.Empty;

            // This assignment replaces the empty list created above, so the env_conf copy and
            // toolchain actions always come first in the returned list, ahead of every component
            // action.
            componentActionInfos = CopyEnvConfigFile(newcmsispackInfo, oldcmsispackInfo, project, isReconfiguration); // Get the actions for setting up the .env_conf and importing the necessary actions.

            // The main-file removal is only queued for a first-time add; on reconfiguration the
            // project's existing main file is left in place.
            if (!isReconfiguration)
            {
                var removeMainActionInfo = new RemoveMainFileActionInfo();
                componentActionInfos.Add(removeMainActionInfo);
            }

            var useNewlibActionInfo = new UseNewlibActionInfo(); // Set the use newlib library action and add it to the list.
            componentActionInfos.Add(useNewlibActionInfo);

            if ((deviceDetails != null) && (deviceDetails.Dcore != null))
            {
                var validDcoreList = new List<string>() { "cortex-m4", "cortex-m7" };
                // Dcore is compared in lower case, so "Cortex-M4" and "cortex-m4" both qualify;
                // any other core, or a null Dcore, gets no float support action.
                if (validDcoreList.Contains(deviceDetails.Dcore.ToLowerInvariant())) //Adding float support checkbos only for cortex m4 & m7
                {
                    // Create and add the action to add the new floating support check box to the property page item group.
                    AddFloatSupportActionInfo addFloatSupportActionInfo = new AddFloatSupportActionInfo();
                    componentActionInfos.Add(addFloatSupportActionInfo);
                }
            }

            foreach (AcmeComponent component in newcmsispackInfo.Components) // Get the add actions specific to all the components.
            {
                // Construct the action group.
                var componentActionGroupInfo = new ComponentActionGroupInfo(component);                

                // Add the component actions onto the overall list so that they can all be executed together.
                componentActionInfos.AddRange(componentActionGroupInfo.AddActions);                

                // Include the rte_component.h file contents of the component
                if (!string.IsNullOrWhiteSpace(component.RteComponentsDotH))
                {
                    // Each component's fragment is prefixed with a newline, so the combined text
                    // starts with a newline, for example "\nA\nB" for fragments "A" and "B".
                    rteComponentsVal += Environment.NewLine + component.RteComponentsDotH;
                }
            }

            // Create and add the action to include the include path.
            if (!string.IsNullOrWhiteSpace(rteComponentsVal))
            {
                // The include folder and rte_components.h actions are queued only when at least
                // one component supplied non-blank rte_components.h content.
                var templateFileName = DteProjectUtils.ProjectConfigFolderName;

                var addIncludeActionInfo = new IncludeActionInfo
                {
                    IncludeFolderPath = StringExtensions.ResolveIncludePath(templateFileName),
                };
                
                componentActionInfos.Add(addIncludeActionInfo);

                // Create and add the action to add the rte_components.h file contents.
                var addRteComponentsDotHInfo = new AddRteComponentsDotHInfo(rteComponentsVal);
                componentActionInfos.Add(addRteComponentsDotHInfo);
            }

            #region GpdscFile and AtStartFile
             
            // Without an unzipped pack folder, no gpdsc, atstart or toolchain-settings action is
            // produced, but the linker-script handling below still runs.
            if (!string.IsNullOrEmpty(newcmsispackInfo.CmsisPackUnZippedFilePath))
            {
                DirectoryInfo gpdscPath = new DirectoryInfo(newcmsispackInfo.CmsisPackUnZippedFilePath);
                // The pattern "*pdsc" also matches names that merely end in "pdsc"; when several
                // match, only the first one returned is copied.
                var gpdscFile = gpdscPath.GetFiles("*pdsc");

                if (gpdscFile != null && gpdscFile.Any())
                { // Create and add the action to copy the gpdsc File and it's path to user project properties.
                    componentActionInfos.Add(new FileCopyActionInfo
                    {
                        FilePath = gpdscFile[0].FullName,
                        ProjectProperty = ProjectPropertyNames.GpdscFilePathElementName,
                    });
                }

                // The atstart copy writes the same project property as the env_conf copy queued at
                // the start, and runs later, so when both files exist this path is the one that
                // remains.
                var atStartFile = gpdscPath.GetFiles("*atstart");

                if (atStartFile != null && atStartFile.Any())
                {// Create and add the action to copy the atStart File and it's path to user project properties.
                    componentActionInfos.Add(new FileCopyActionInfo
                    {
                        FilePath = atStartFile[0].FullName,
                        ProjectProperty = ProjectPropertyNames.AtStartFilePathElementName,
                    });
                }

                // Toolchain_Settings sits at the archive's root, beside the .atmelstart folder of a snapshot's pack description.
                var toolchainSettingsFolder = Path.Combine(gpdscPath.Name == ".atmelstart" ? gpdscPath.Parent.FullName : gpdscPath.FullName, "Toolchain_Settings");
                if (Directory.Exists(toolchainSettingsFolder))
                {
                    DirectoryInfo toolchainSettings = new DirectoryInfo(toolchainSettingsFolder);
                    // Every XML file in Toolchain_Settings becomes its own import action, in the
                    // order the directory listing returns them.
                    var importSettings = toolchainSettings.GetFiles("*.xml");

                    if (importSettings != null && importSettings.Any())
                    {
                        importSettings.ToList().ForEach(x =>
                            {
                                // Create and add the action to import a setting to the user project.
                                componentActionInfos.Add(new ImportToolchainSettingsActionInfo
                                {
                                    FilePath = x.FullName,
                                });
                            });
                    }
                }
            }

            // This default instance has no FilePath and is only added on the TrustZone path when
            // neither the secure nor the non-secure branch replaced it.
            IncludeLinkerScriptPathInfo includeLinkerScript = new IncludeLinkerScriptPathInfo();
            if (newcmsispackInfo.IsTrustZoneDevice)
            {
                if (newcmsispackInfo.IsSecuredProject)
                {
                    // Returns an empty string when no matching secure linker script exists, which
                    // would leave a setting built from "../" alone.
                    string securedLinkerScriptName = GetSecureLinkerscriptNameAndPath(newcmsispackInfo);

                    includeLinkerScript = new IncludeLinkerScriptPathInfo() { FilePath = ToolchainUtilities.GetLinkerScriptFileSetting("../" + securedLinkerScriptName), isReconfiguration = isReconfiguration }; // Create and add the action to add the linker script for secured project.
                }
                else if (!newcmsispackInfo.IsSecuredProject && newcmsispackInfo.NonsecurecmsisFilesPathInfo.Any())
                {
                    // Despite its name, this holds the project file's full path, and the relative
                    // paths below are computed from it.
                    string currentDirectory = project.Project.FullName;

                    var importCmsisFilesAction = new ImportNonsecureFilesActionInfo { nonsecureCmsisFilesPathInfo = newcmsispackInfo.NonsecurecmsisFilesPathInfo };

                    // Include and library path actions are added before the import action, which
                    // is queued after them even though it is constructed first.
                    CreateActionInfoToIncludeNonsecureHeaderFilesPath(newcmsispackInfo, componentActionInfos, currentDirectory);
                    CreateActionInfoToIncludeNonsecureLibraryFilesPath(newcmsispackInfo, componentActionInfos, currentDirectory);
                    String updatedLinkerScriptPath = CreateActionInfoToIncludeLinkerScriptPath(newcmsispackInfo, isReconfiguration, currentDirectory);
                    // Unlike the secure branch, this setting does not carry the isReconfiguration
                    // flag.
                    includeLinkerScript = new IncludeLinkerScriptPathInfo { FilePath = updatedLinkerScriptPath }; // Create and add the action to add the linker script for non-secured project.

                    componentActionInfos.Add(importCmsisFilesAction); // Create and add the action to import all the non secure files to the project.
                }
                componentActionInfos.Add(includeLinkerScript);
            }
            else if (newcmsispackInfo.Components.Any())
            {
                // Only a component whose Cclass is exactly "TeltarexStart" (case-sensitive) can
                // supply the linker script; the first linker file found in it is used.
                var atStartcomponent = newcmsispackInfo.Components.FirstOrDefault(component => component.Cclass == "TeltarexStart");

                if (atStartcomponent != null && atStartcomponent.Files.Any(f => f.Category == AcmeFileCategoryEnum.LinkerScript))
                {
                    includeLinkerScript = new IncludeLinkerScriptPathInfo() { FilePath = ToolchainUtilities.GetLinkerScriptFileSetting(("../" + atStartcomponent.Files.Find(path => path.Category == AcmeFileCategoryEnum.LinkerScript).Name)), isReconfiguration = isReconfiguration }; // Create and add the action to add the linker script.
                    componentActionInfos.Add(includeLinkerScript);
                }
            }

            #endregion GpdscFile and AtStartFile

            return componentActionInfos;
        }

        /// <summary>
        /// Copies the env configuration file.
        /// </summary>
        /// <param name="newCmsispackInfo">The new pack information.</param>
        /// <param name="oldCmsispackInfo">The old pack information.</param>
        /// <param name="project">The project.</param>
        /// <param name="isReconfigure">Whether the project is being reconfigured.</param>
        /// <returns>list of actions to be added to env_conf</returns>
        public static List<IComponentActionInfo> CopyEnvConfigFile(CmsisPackInfo newCmsispackInfo, CmsisPackInfo oldCmsispackInfo, IAcmeProject project, bool isReconfigure)
        {
            // Create a list to hold the requested action information.
            var componentActionInfos = new List<IComponentActionInfo>();

            if (!string.IsNullOrEmpty(newCmsispackInfo.CmsisPackUnZippedFilePath))
            {
                DirectoryInfo gpdscPath = new DirectoryInfo(newCmsispackInfo.CmsisPackUnZippedFilePath);
                var envConfFile = gpdscPath.GetFiles("TeltarexStart.env_conf");

                if (envConfFile != null && envConfFile.Any())
                {// Create and add the action to copy the env_conf File and it's path to user project properties.

                    string atStartFilePath = envConfFile[0].FullName;

                    componentActionInfos.Add(new FileCopyActionInfo
                    {
                        FilePath = atStartFilePath,
                        ProjectProperty = ProjectPropertyNames.AtStartFilePathElementName,
                    });

                    envConfigurationsList = LoadEnvConfigFile(atStartFilePath);
                    componentActionInfos.Add(new AddToolchainActionInfo { envConfigurationList = envConfigurationsList });
                }
            }

            return componentActionInfos;
        }

        /// <summary>
        /// Searches only the top level of the unzipped pack folder; a null or empty folder path
        /// throws from the DirectoryInfo constructor.
        /// </summary>
        public static FileInfo[] GetFiles(CmsisPackInfo cmsispackInfo, string fileName)
        {
            DirectoryInfo gpdscPath = new DirectoryInfo(cmsispackInfo.CmsisPackUnZippedFilePath);
            return gpdscPath.GetFiles(fileName);
        }
        /// <summary>
        /// Computes Remove task action list for the list of active components in the project.
        /// </summary>
        /// <param name="oldCmsisPackInfo">The old pack information.</param>
        /// <param name="newCmsisPackInfo">The new pack information.</param>
        /// <returns>List of task actions</returns>
        public static IEnumerable<IComponentActionInfo> ComputeRemoveActions(CmsisPackInfo oldCmsisPackInfo, CmsisPackInfo newCmsisPackInfo)
        {
            // Create a list to hold the requested action information.
            var componentActionInfos = new List<IComponentActionInfo>();

            // A null old pack yields an empty list, for example on a first-time add.
            if (oldCmsisPackInfo != null)
            {
                foreach (var component in oldCmsisPackInfo.Components)
                {
                    // Construct the action group.
                    var componentActionGroupInfo = new ComponentActionGroupInfo(component);

                    // Add the component actions onto the overall list so that they can all be executed together.
                    componentActionInfos.AddRange(componentActionGroupInfo.RemoveActions);
                }

                // These removal branches mirror the ones in ComputeAddActions, so the strings
                // built here have to match what was added, or the stored settings are not found
                // for removal.
                if (oldCmsisPackInfo.IsTrustZoneDevice)
                {
                    if (oldCmsisPackInfo.IsSecuredProject)
                    {
                        string securedLinkerScriptName = GetSecureLinkerscriptNameAndPath(oldCmsisPackInfo);
                        // Create a remove linker script action information and add it to the action collection.
                        componentActionInfos.Add(new RemoveLinkerScriptPathActionInfo { FilePath = ToolchainUtilities.GetLinkerScriptFileSetting("../" + securedLinkerScriptName) });
                    }
                    else if (oldCmsisPackInfo.NonsecurecmsisFilesPathInfo.Any())
                    {
                        // Here the remove-files action is queued before the path removals, the
                        // reverse of the add order.
                        componentActionInfos.Add(new RemoveNonsecureFilesActionInfo() { nonsecureCmsisFilesPathInfo = oldCmsisPackInfo.NonsecurecmsisFilesPathInfo });

                        CreateActionInfoToRemoveNonsecureHeaderFilesPath(oldCmsisPackInfo, componentActionInfos);
                        CreateActionInfoToRemoveNonsecureLibraryFilesPath(oldCmsisPackInfo, componentActionInfos);
                        CreateActionInfoToRemoveLinkerScriptPath(oldCmsisPackInfo, componentActionInfos);
                    }

                }
                else if (oldCmsisPackInfo.Components.Any())
                {
                    var atStartcomponent = oldCmsisPackInfo.Components.FirstOrDefault(component => component.Cclass == "TeltarexStart");

                    if (atStartcomponent != null && atStartcomponent.Files.Any(f => f.Category == AcmeFileCategoryEnum.LinkerScript))
                    {
                        var linkerFileName = atStartcomponent.Files.Find(path => path.Category == AcmeFileCategoryEnum.LinkerScript).Name;
                        // Create a remove linker script action information and add it to the action collection.
                        componentActionInfos.Add(new RemoveLinkerScriptPathActionInfo { FilePath = ToolchainUtilities.GetLinkerScriptFileSetting("../" + linkerFileName) });
                    }
                }
            }

            return componentActionInfos;
        }

        /// <summary>
        /// Computes Backup task actions, which are collected before adding a component to the project and supplied when
        /// a component is removed from the project.
        /// </summary>
        /// <param name="backUpFilesList">The list of files to back up.</param>
        /// <returns>List of task actions</returns>
        public static IEnumerable<IComponentActionInfo> ComputeBackupActions(List<ModifiedFileItem> backUpFilesList)
        {
            // Create a list to hold the requested action information.
            var componentActionInfos = new List<IComponentActionInfo>();

            // One backup action per item, in list order; an empty list gives an empty result and a
            // null list throws.
            foreach (ModifiedFileItem anItem in backUpFilesList)
            {
                // Create a new backup action information.
                var actionInfo = new BackUpActionInfo
                {
                    ModifiedFileItem = anItem,
                };

                // Add the backup action to the overall list.
                componentActionInfos.Add(actionInfo);
            }

            return componentActionInfos;
        }

        #region .s file  RegionInfo

        /// <summary>
        /// Gets the name of the secure linkerscript.
        /// </summary>
        /// <param name="oldCmsisPackInfo">The pack information.</param>
        /// <returns>Name of the Linker script file</returns>
        public static string GetSecureLinkerscriptNameAndPath(CmsisPackInfo oldCmsisPackInfo)
        {

            // Only the first component is searched, and First throws if the pack has no
            // components; the name must contain "saml11_secure.ld".
            List<AcmeFile> linkerFiles = oldCmsisPackInfo.Components.First().Files.FindAll(category => category.Category == AcmeFileCategoryEnum.LinkerScript).FindAll(f => Path.GetFileName(f.Name).Contains("saml11_secure.ld"));
            if (linkerFiles.Count() > 0)
            {
                return linkerFiles.First().Name;
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion .s file  RegionInfo

        #region Configure Empty Project

        /// <summary>
        /// Creates the action information to include nonsecure header files path.
        /// </summary>
        /// <param name="newcmsispackInfo">The new pack information.</param>
        /// <param name="componentActionInfos">The component action infos.</param>
        /// <param name="currentDirectory">The current directory.</param>
        private static void CreateActionInfoToIncludeNonsecureHeaderFilesPath(CmsisPackInfo newcmsispackInfo, List<IComponentActionInfo> componentActionInfos, string currentDirectory)
        {
            IncludeActionInfo actionInfo = new IncludeActionInfo();

            // Find returns null when there is no HeaderFile entry, so reading addAsLink then
            // throws.
            if (newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "HeaderFile").addAsLink)
            {
                string absoluteIncludePath = Path.GetDirectoryName(newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "HeaderFile").filePath);
                // Relative to the project file path followed by "/"; for linked headers the
                // include points at the header's own folder, otherwise at the parent of the
                // project folder.
                string relativeIncludePath = AcmePathConvertor.GetRelativePath(currentDirectory + "/", absoluteIncludePath);

                actionInfo = new IncludeActionInfo { IncludeFolderPath = relativeIncludePath.ReplaceWithAltDirectorySeparator() };
            }
            else
            {
                actionInfo = new IncludeActionInfo { IncludeFolderPath = "../" };
            }

            componentActionInfos.Add(actionInfo);// Create and add the action to add the include files path of local headers
        }

        /// <summary>
        /// Creates the action information to include nonsecure library files path.
        /// </summary>
        /// <param name="newcmsispackInfo">The new pack information.</param>
        /// <param name="componentActionInfos">The component action infos.</param>
        /// <param name="currentDirectory">The current directory.</param>
        private static void CreateActionInfoToIncludeNonsecureLibraryFilesPath(CmsisPackInfo newcmsispackInfo, List<IComponentActionInfo> componentActionInfos, string currentDirectory)
        {
            AddLibraryPathActionInfo addLibraryPathActionInfo = new AddLibraryPathActionInfo();
            AddLibraryFileActionInfo addLibraryFileActionInfo = new AddLibraryFileActionInfo();

            if (newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LibraryFile").addAsLink)
            {
                addLibraryFileActionInfo = new AddLibraryFileActionInfo() { LibraryName = Path.GetFileName(newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LibraryFile").fileName) };

                string absoluteLibrarySearchPath = Path.GetDirectoryName(newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LibraryFile").filePath);
                // This call appends a backslash where the header version appends "/"; the
                // resulting path is normalised afterwards either way.
                string relativeLibrarySearchPath = AcmePathConvertor.GetRelativePath(currentDirectory + "\\", absoluteLibrarySearchPath);

                addLibraryPathActionInfo = new AddLibraryPathActionInfo { LibraryFolderPath = relativeLibrarySearchPath.ReplaceWithAltDirectorySeparator() };
            }
            else
            {
                addLibraryFileActionInfo = new AddLibraryFileActionInfo() { LibraryName = Path.GetFileName(newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LibraryFile").fileName) };

                // When the library is not linked, the search path is the parent folder, written
                // with backslashes and left unnormalised.
                addLibraryPathActionInfo = new AddLibraryPathActionInfo { LibraryFolderPath = "..\\" };
            }

            // The search path is queued before the library file, whereas the removal queues them
            // in the reverse order.
            componentActionInfos.Add(addLibraryPathActionInfo);// Create and add the action to add the library file Path
            componentActionInfos.Add(addLibraryFileActionInfo);// Create and add the action to include the library file
        }

        private static void CreateActionInfoToRemoveNonsecureHeaderFilesPath(CmsisPackInfo newcmsispackInfo, List<IComponentActionInfo> componentActionInfos)
        {
            RemoveIncludeActionInfo actionInfo = new RemoveIncludeActionInfo();

            if (newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "HeaderFile").addAsLink)
            {
                string absoluteIncludePath = Path.GetDirectoryName(newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "HeaderFile").filePath);
                // The removal path is made relative to the pack folder rather than the project
                // path used when adding, so the two can differ for the same file.
                string relativeIncludePath = AcmePathConvertor.GetRelativePath(newcmsispackInfo.CmsisPackUnZippedFilePath + "/", absoluteIncludePath);

                actionInfo = new RemoveIncludeActionInfo { IncludeFolderPath = relativeIncludePath.ReplaceWithAltDirectorySeparator() };
            }
            else
            {
                actionInfo = new RemoveIncludeActionInfo() { IncludeFolderPath = "../" };
            }

            componentActionInfos.Add(actionInfo);
        }

        private static void CreateActionInfoToRemoveNonsecureLibraryFilesPath(CmsisPackInfo newcmsispackInfo, List<IComponentActionInfo> componentActionInfos)
        {
            RemoveLibrarySearchPathActionInfo removeLibrarySearchPathActionInfo = new RemoveLibrarySearchPathActionInfo();
            RemoveLibraryFileActionInfo removeLibraryFileActionInfo = new RemoveLibraryFileActionInfo();

            if (newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LibraryFile").addAsLink)
            {
                removeLibraryFileActionInfo = new RemoveLibraryFileActionInfo { LibraryName = Path.GetFileName(newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LibraryFile").fileName) };
                string absoluteLibrarySearchPath = Path.GetDirectoryName(newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LibraryFile").filePath);
                string relativeLibrarySearchPath = AcmePathConvertor.GetRelativePath(newcmsispackInfo.CmsisPackUnZippedFilePath + "\\", absoluteLibrarySearchPath);

                removeLibrarySearchPathActionInfo = new RemoveLibrarySearchPathActionInfo { LibrarySearchFolderPath = relativeLibrarySearchPath.ReplaceWithAltDirectorySeparator() };
            }
            else
            {
                removeLibraryFileActionInfo = new RemoveLibraryFileActionInfo() { LibraryName = Path.GetFileName(newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LibraryFile").fileName) };

                removeLibrarySearchPathActionInfo = new RemoveLibrarySearchPathActionInfo { LibrarySearchFolderPath = "..\\" };
            }
            componentActionInfos.Add(removeLibraryFileActionInfo);
            componentActionInfos.Add(removeLibrarySearchPathActionInfo);
        }
        #endregion Configure Empty Project


        #region Final Linkerscript file path

        /// <summary>
        /// Creates the action information to include linker script path.
        /// </summary>
        /// <param name="newcmsispackInfo">The new pack information.</param>
        /// <param name="isReconfiguration">Whether the project is being reconfigured.</param>
        /// <param name="currentDirectory">The current directory.</param>
        /// <returns>Linkerscript file path</returns>
        public static string CreateActionInfoToIncludeLinkerScriptPath(CmsisPackInfo newcmsispackInfo, bool isReconfiguration, string currentDirectory)
        {
            string includeLinkerScriptPath = string.Empty;
            // Linked scripts get a path relative to the project; otherwise the script is assumed
            // to be copied under Device_Startup, for example "-T../Device_Startup/x.ld".
            if (newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LinkerScriptFile").addAsLink)
            {
                includeLinkerScriptPath = ComputeRelativePathForLinkerScript(newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LinkerScriptFile").filePath, currentDirectory + "/");
                includeLinkerScriptPath = ToolchainUtilities.GetLinkerScriptFileSetting(includeLinkerScriptPath);
            }
            else
            {
                // This branch builds the "-T" option by hand instead of calling
                // GetLinkerScriptFileSetting.
                includeLinkerScriptPath = "-T../Device_Startup/" + newcmsispackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LinkerScriptFile").fileName;
            }
            return includeLinkerScriptPath;
        }

        /// <summary>
        /// Computes the relative path for linker script.
        /// </summary>
        /// <param name="linkerScriptPath">The linker script path.</param>
        /// <param name="currentDirectory">The current directory.</param>
        /// <returns>returns the linkerscript path from project folder</returns>
        public static String ComputeRelativePathForLinkerScript(String linkerScriptPath, String currentDirectory)
        {
            // An empty or null path yields an empty string, so no relative path is computed for
            // it.
            if (!string.IsNullOrEmpty(linkerScriptPath)) // Either linkerscript should be null or some value
            {
                string relativeLinkerScriptPath = AcmePathConvertor.GetRelativePath(currentDirectory, Path.GetDirectoryName(linkerScriptPath));

                // Example: folder result "..\lib" with script "c:\p\lib\x.ld" gives "../lib/" plus
                // "x.ld" once separators are replaced.
                return (relativeLinkerScriptPath + "/").ReplaceWithAltDirectorySeparator() + Path.GetFileName(linkerScriptPath);
            }
            else // If linkerscript is null
            {
                return string.Empty;
            }
        }
        #endregion Final Linkerscript file path

        /// <summary>
        /// Removes the linker script path.
        /// </summary>
        /// <param name="oldCmsisPackInfo">The old pack information.</param>
        /// <param name="componentActionInfos">The component action infos.</param>
        private static void CreateActionInfoToRemoveLinkerScriptPath(CmsisPackInfo oldCmsisPackInfo, List<IComponentActionInfo> componentActionInfos)
        {
            RemoveLinkerScriptPathActionInfo actionInfo = new RemoveLinkerScriptPathActionInfo();

            if (oldCmsisPackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LinkerScriptFile").addAsLink)
            {
                string absoluteFilePath = oldCmsisPackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LinkerScriptFile").filePath;
                // Relative to the pack folder, which has to equal the string the add path stored
                // for the removal to match.
                string relativeFolderPath = AcmePathConvertor.GetRelativePath(oldCmsisPackInfo.CmsisPackUnZippedFilePath + "/", Path.GetDirectoryName(absoluteFilePath)) + "/"; ;

                actionInfo = new RemoveLinkerScriptPathActionInfo { FilePath = ToolchainUtilities.GetLinkerScriptFileSetting(relativeFolderPath.ReplaceWithAltDirectorySeparator() + Path.GetFileName(absoluteFilePath)) };
            }
            else
            {
                actionInfo = new RemoveLinkerScriptPathActionInfo
                {
                    FilePath = "-T../Device_Startup/" + oldCmsisPackInfo.NonsecurecmsisFilesPathInfo.Find(path => path.fileTypeName == "LinkerScriptFile").fileName
                };
            }
            componentActionInfos.Add(actionInfo); // Create and add the action to remove the linker script.
        }

        public static XmlNodeList LoadEnvConfigFile(String envConfigPath)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps the load from fetching external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(envConfigPath);

            // Also overwrites the shared static list as a side effect; if no configuration nodes
            // match, the list is empty rather than null.
            envConfigurationsList = doc.SelectNodes("/environment/configurations/configuration");
            return envConfigurationsList;
        }
    }
}
