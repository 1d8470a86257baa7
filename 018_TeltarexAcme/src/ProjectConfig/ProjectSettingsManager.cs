/*
 * Keeps an acme project configuration, stored as XML in a single project property, in step with
 * the CMSIS pack the project was built from. ConstructAcmeProjectConfigInstance builds a config
 * from a pack, recording an MD5 hash for each copied file and nonsecure paths relative to a
 * directory. WriteAcmeProjectConfig stores it, and ReadAcmeProjectConfig parses it back and makes
 * the nonsecure paths absolute. On a pack change, GetUserEditedAcmeFilesList compares stored
 * hashes with the files now in the project, and UpdateAcmeProjectConfig carries the old hashes of
 * kept files into the new config before writing it. The nonsecure helpers rebuild file
 * descriptions and the linker script path from the stored config.
 */
using Acme.Actions.Toolchain.EnvConfig;
using Acme.DataModel.Model;
using Acme.PackManager;
using Acme.PackManager.PackDistribution;
using Acme.Utils;
using StatusLogger = Acme.Utils.StatusLogger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Acme.Actions;

namespace Teltarex.Acme.ProjectConfig
{
    /// <summary>
    /// the class that provides necessary methods to manage configure the project-based properties 
    /// between the project file and the acme project configuration
    /// </summary>
    public class ProjectSettingsManager
    {
        /// <summary>
        /// Write the <param name="acmeProjectConfig"/> in the acme project
        /// </summary>
        /// <param name="acmeProjectConfig"></param>
        /// <param name="acmeProject"></param>
        public static void WriteAcmeProjectConfig(AcmeProjectConfig acmeProjectConfig, IAcmeProject acmeProject)
        {
            // Nothing is written when the project has no underlying project object; the method
            // then simply returns.
            var project = acmeProject.Project;
            if (project != null)
            {
                // The whole config goes into one XML string under a single property name, which
                // ReadAcmeProjectConfig and GetAcmeFilesFromGpdsc read back.
                string acmeConfig = PdscSerializer.SerializeToXmlString(acmeProjectConfig);
                DteProjectUtils.SetPropertyValue(project, ProjectPropertyNames.AcmeProjectConfigElementName, acmeConfig);
            }
        }
        /// <summary>
        /// Read the project properties of the <param name="project"/> and returns a new instance of the AcmeProjectConfig
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static AcmeProjectConfig ReadAcmeProjectConfig(IAcmeProject project)
        {
            // A null project yields null here, so the method returns null, just as it does when
            // the property is missing or empty.
            string configElements = project?.GetProjectPropertyValue(ProjectPropertyNames.AcmeProjectConfigElementName);
            if (!string.IsNullOrEmpty(configElements))
            {
                AcmeProjectConfig projectConfig = PdscSerializer.DeserializeFromXml<AcmeProjectConfig>(configElements);
                // All is used only to visit every entry: the lambda always returns true, so no
                // entry stops the loop. Each stored relative path is replaced in place by one
                // resolved against the project's full name, and the boolean result is not used.
                var acmefiles = projectConfig.NonsecureFilesInfo.All(nonSecureFiles =>
                {
                    nonSecureFiles.OriginalFilePath = AcmePathConvertor.GetAbsolutePath(project.Project.FullName, nonSecureFiles.OriginalFilePath);
                    return true;
                });
                return projectConfig;
            }
            return null;
        }
        /// <summary>
        /// Returns the additional files path of the Acme Project from the project config file
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetAcmeFilesFromGpdsc(IAcmeProject project)
        {
            // Returns an empty list when the project is null or has no stored config.
            List<string> pathList = new List<string>();
            string configElements = project?.GetProjectPropertyValue(ProjectPropertyNames.AcmeProjectConfigElementName);
            AcmeProjectConfig projectConfig;
            if (!string.IsNullOrEmpty(configElements))
            {
                projectConfig = PdscSerializer.DeserializeFromXml<AcmeProjectConfig>(configElements);
                foreach (AcmeProjectActionInfo acmeFile in projectConfig.AcmeActionInfos.Where(x => x.ActionType == FileActionType.Copy))
                {
                    // Each Copy action is reported as the project directory joined with its stored
                    // Source. For example, a project at C:\p\a.cproj with Source Device\x.c gives
                    // C:\p\Device\x.c.
                    pathList.Add(Path.Combine(Path.GetDirectoryName(project.Project.FullName), acmeFile.Source));
                }
            }
            return pathList;
        }
        /// <summary>
        /// Updates the Acme Project config with the modified files in previous CMSIS pack 
        /// sets the User Edited files of old CMSIS pack in the new Acme Project config
        /// </summary>
        /// <param name="acmeProject"></param>
        /// <param name="newAcmeProjectConfig"></param>
        /// <param name="modifiedFileListModel"></param>
        public static void UpdateAcmeProjectConfig(IAcmeProject acmeProject, AcmeProjectConfig newAcmeProjectConfig, ModifiedFileListModel modifiedFileListModel)
        {
            // Without a model, no hashes are carried over, but the new config is still written at
            // the end.
            if (modifiedFileListModel != null)
            {
                // Reads the config still stored in the project, before the final write replaces
                // it.
                AcmeProjectConfig oldAcmeProjectConfig = ReadAcmeProjectConfig(acmeProject);
                foreach (ModifiedFileItem editedFile in modifiedFileListModel.FileListToKeep)
                {
                    // Files are matched by Source name in both configs; a file missing from either
                    // side keeps the new config's hash.
                    AcmeProjectActionInfo newFile = newAcmeProjectConfig.AcmeActionInfos.FirstOrDefault(x => x.Source == editedFile.Name);
                    AcmeProjectActionInfo oldFile = oldAcmeProjectConfig.AcmeActionInfos.FirstOrDefault(x => x.Source == editedFile.Name);
                    // Giving a kept file its old hash means later comparisons measure it against
                    // the same baseline as before, rather than against the new pack's copy.
                    if (newFile != null && oldFile != null)
                        newFile.Hash = oldFile.Hash;
                }
            }
            WriteAcmeProjectConfig(newAcmeProjectConfig, acmeProject);
        }
        /// <summary>
        /// Construct a new acme project config from the cmsis pack selected
        /// </summary>
        /// <param name="cmsisPackInfo"></param>
        /// <param name="currentDirectory"></param>
        /// <returns></returns>
        public static AcmeProjectConfig ConstructAcmeProjectConfigInstance(CmsisPackInfo cmsisPackInfo, string currentDirectory)
        {
            // These three sets collect the components, the file actions and the nonsecure entries
            // that form the new config.
            HashSet<AcmeProjectComponent> acmeComponents = new HashSet<AcmeProjectComponent>();
            HashSet<AcmeProjectActionInfo> acmeActionInfos = new HashSet<AcmeProjectActionInfo>();
            HashSet<NonsecureFileInfo> nonSecureFileInfos = new HashSet<NonsecureFileInfo>();
            foreach (AcmeComponent acmeComponent in cmsisPackInfo.Components)
            {
                // Each pack component is recorded with only its version, class and group.
                AcmeProjectComponent acmeProjectComponent = new AcmeProjectComponent()
                {
                    CVersion = acmeComponent.Cversion,
                    Cclass = acmeComponent.Cclass,
                    Cgroup = acmeComponent.Cgroup,
                };
                acmeComponents.Add(acmeProjectComponent);
                foreach (AcmeFile acmeFile in acmeComponent.Files)
                {
                    // Only Source, Include and Header files become Copy actions; files of any
                    // other category are left out of the config.
                    switch (acmeFile.Category)
                    {
                        case AcmeFileCategoryEnum.Source:
                        case AcmeFileCategoryEnum.Include:
                        case AcmeFileCategoryEnum.Header:
                            // The hash is the MD5 of the pack's original file, or an empty string
                            // when that file does not exist. GetUserEditedAcmeFilesList later
                            // compares it with the file copied into the project.
                            AcmeProjectActionInfo actionInfo = new AcmeProjectActionInfo()
                            {
                                Source = acmeFile.Name,
                                IsConfig = acmeFile.Attribute == AcmeFileAttributeEnum.Config,
                                ActionType = FileActionType.Copy,
                                Hash = File.Exists(acmeFile.OriginalFilePath) ? acmeFile.OriginalFilePath.GetMD5Hash() : ""
                            };
                            acmeActionInfos.Add(actionInfo);
                            break;
                    }
                }
            }
            // Nonsecure entries are kept only for projects not marked secured that list at least
            // one such file.
            if (!cmsisPackInfo.IsSecuredProject && cmsisPackInfo.NonsecurecmsisFilesPathInfo.Any())
            {
                foreach (var nonFile in cmsisPackInfo.NonsecurecmsisFilesPathInfo)
                {
                    // Paths are stored relative to currentDirectory; ReadAcmeProjectConfig turns
                    // them back into absolute paths against the project's full name.
                    NonsecureFileInfo nonSecureProjectConfigInfo = new NonsecureFileInfo()
                    {
                        FileName = nonFile.fileName,
                        FileTypeName = nonFile.fileTypeName,
                        AddAsLink = nonFile.addAsLink,
                        OriginalFilePath = AcmePathConvertor.GetRelativePath(currentDirectory, nonFile.filePath)
                    };
                    nonSecureFileInfos.Add(nonSecureProjectConfigInfo);
                }
            }
            return new AcmeProjectConfig()
            {
                TopLevelComponents = acmeComponents,
                AcmeActionInfos = acmeActionInfos,
                NonsecureFilesInfo = nonSecureFileInfos
            };
        }
        /// <summary>
        /// Read the current cmsis pack from the project
        /// </summary>
        /// <param name="acmeProject"></param>
        /// <returns></returns>
        public virtual CmsisPackInfo ReadCurrentProjectCmsisPackInfo(IAcmeProject acmeProject)
        {
            // Returns null when the project is null, has no configuration, or its gpdsc folder
            // does not exist.
            CmsisPackInfo result = null;
            if (acmeProject != null && acmeProject.HasConfiguration())
            {
                result = new CmsisPackInfo();
                // The pack info is built from the folder that holds the project's gpdsc file.
                string gpdscFilePath = acmeProject.GetGpdscFilePath();
                string gpdscFolderPath = Path.GetDirectoryName(gpdscFilePath);
                if (Directory.Exists(gpdscFolderPath))
                {
                    // add the folder to distribution since the gpdsc folder path is not any CMSIS distribution folder when loading the project  
                    PackDistributionManager.Instance.AddDistribution(gpdscFolderPath);
                    // construct AcmeComponentDescription
                    CmsisPackInfoConstructor instance = new CmsisPackInfoConstructor();

                    // Construct fills the same result instance by reference, with an empty
                    // dictionary as its second argument.
                    instance.Construct(Global.TeltarexStartGeneratorId, new Dictionary<string, string>(), ref result);

                    // The gpdsc folder is recorded as the pack's unzipped path.
                    // AddEnvConfToModifiedList requires this path to be non-empty, and
                    // GetLinkerScriptPath uses it as the base for linked files.
                    result.CmsisPackUnZippedFilePath = gpdscFolderPath;
                    // remove the gpdsc folder
                    PackDistributionManager.Instance.RemoveDistribution(gpdscFolderPath);
                }
                else
                {
                    //if gpdsc folder doesnt exist
                    result = null;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns list of all acme files that are modified 
        /// </summary>
        /// <param name="acmeProject"></param>
        /// <param name="newCmsisPackInfo"></param>
        /// <param name="oldCmsisPackInfo"></param>
        /// <returns></returns>
        public static ModifiedFileListModel GetUserEditedAcmeFilesList(IAcmeProject acmeProject, CmsisPackInfo newCmsisPackInfo, CmsisPackInfo oldCmsisPackInfo)
        {
            // The stored config is the baseline; without one, an empty model is returned and the
            // env_conf check is skipped.
            AcmeProjectConfig previousAcmeProjectConfig = ReadAcmeProjectConfig(acmeProject);
            if (previousAcmeProjectConfig != null)
            {
                // For each Copy action, the stored hash is compared with the hash of the file now
                // in the project, and any difference marks the file as edited. For example, a file
                // the user deleted gives an empty string from ComputeHashValue and is listed if it
                // had a stored hash. A file whose stored hash was also empty and is still missing
                // is not listed.
                var modifiedFiles = previousAcmeProjectConfig.AcmeActionInfos.Where(acmeActionInfo => (acmeActionInfo.ActionType == FileActionType.Copy)).Select(acmeActionInfo => new { acmeActionInfo, hashValueOfFileInProject = ComputeHashValue(acmeProject, acmeActionInfo.Source, acmeActionInfo.IsConfig) }).Where(x => (x.acmeActionInfo.Hash != x.hashValueOfFileInProject)).Select(x => new ModifiedFileItem(x.acmeActionInfo.Source, x.acmeActionInfo.IsConfig)).ToList();
                // The env_conf check appends to the same list, so it can add one more item after
                // the hash-based ones.
                AddEnvConfToModifiedList(newCmsisPackInfo, modifiedFiles, acmeProject, oldCmsisPackInfo);
                return new ModifiedFileListModel(modifiedFiles);
            }
            return new ModifiedFileListModel(new List<ModifiedFileItem>());
        }

        public static void AddEnvConfToModifiedList(CmsisPackInfo newCmsisPackInfo, List<ModifiedFileItem> modifiedFiles, IAcmeProject project, CmsisPackInfo oldCmsisPackInfo)
        {
            // Nothing is checked when the new pack has no unzipped path.
            if (!string.IsNullOrEmpty(newCmsisPackInfo.CmsisPackUnZippedFilePath))
            {
                // if env_conf is present in new pack
                System.IO.FileInfo[] newCmsisPackEnvConfFiles = AcmeActionBuilder.GetFiles(newCmsisPackInfo, "TeltarexStart_Studio.env_conf");
                // Only the first match of each file name is used below.
                System.IO.FileInfo[] acmeProjectEnvConfFiles = AcmeActionBuilder.GetFiles(newCmsisPackInfo, "TeltarexStart.env_conf");
                // Both lookups must return at least one file; otherwise nothing is added.
                if (newCmsisPackEnvConfFiles != null && acmeProjectEnvConfFiles != null && newCmsisPackEnvConfFiles.Any() && acmeProjectEnvConfFiles.Any())
                {
                    // For an unsecured TrustZone project, the linker script path is updated in the
                    // env_conf before the hashes are taken, so the comparison sees the updated
                    // file.
                    if (IsNonSecureProject(oldCmsisPackInfo, newCmsisPackInfo))
                    {
                        GetAndUpdateLinkerScriptPath(acmeProjectEnvConfFiles[0].FullName, project, oldCmsisPackInfo);
                    }
                    string hashValueOfEnvConfInNewPack = newCmsisPackEnvConfFiles[0].FullName.GetMD5Hash();
                    string hashValueOfEnvConfInProject = acmeProjectEnvConfFiles[0].FullName.GetMD5Hash();
                    // Differing MD5 hashes add TeltarexStart.env_conf as a non-config modified
                    // item.
                    if (!(hashValueOfEnvConfInNewPack == hashValueOfEnvConfInProject))
                    {
                        modifiedFiles.Add(new ModifiedFileItem("TeltarexStart.env_conf", false));
                    }
                }
            }
        }

        //For firmware upgradation we should get the linker script path from previous pack. This path should be sent along 
        // with the new env_conf to update in the project

        public static void GetAndUpdateLinkerScriptPath(string path, IAcmeProject project, CmsisPackInfo oldCmsisPackInfo)
        {
            // Any exception raised while reading the stored entries, resolving the path or
            // updating the env_conf is logged as an error and not rethrown. The caller then goes
            // on to hash the env_conf.
            try
            {
                List<NonsecureCmsisFilesPathInfo> nonsecureCmsisFilesPath = GetNonsecureCmsisFilesPathInfo(project);
                // Only the first entry of type LinkerScriptFile is used.
                NonsecureCmsisFilesPathInfo file = nonsecureCmsisFilesPath.Where(pathInfo => pathInfo.fileTypeName == "LinkerScriptFile").FirstOrDefault();
                string nonSecureLinkerScriptPath = file.filePath;
                string linkerScriptPath = GetLinkerScriptPath(nonSecureLinkerScriptPath, file.addAsLink, oldCmsisPackInfo);
                UpdateLinkerScriptPath(linkerScriptPath, path, project);
            }
            catch (Exception exception)
            {
                StatusLogger.Logger.LogMessage(StatusLogger.MessageCategory.Error, "Couldn't update the Linkerscript Path " + exception.Message);
            }
        }
        public static void UpdateLinkerScriptPath(string linkerScriptPath, string startFilePath, IAcmeProject project)
        {
            // A null or empty path leaves the env_conf untouched.
            if (!string.IsNullOrEmpty(linkerScriptPath))
            {
                // The updater is given the env_conf path, with null for its last two arguments,
                // and then receives the linker script path through UpdateMiscellaneousSetting.
                StartEnvConfUpdater startEnvConfUpdater = new StartEnvConfUpdater(project, startFilePath, null, null);
                startEnvConfUpdater.UpdateMiscellaneousSetting(linkerScriptPath);
            }
            
        }

        /// <summary>
        /// Returns true only when the new device is a TrustZone device and neither the old nor the
        /// new pack info is marked secured; for example, a secured old project gives false.
        /// </summary>
        public static bool IsNonSecureProject(CmsisPackInfo oldCmsisPackInfo, CmsisPackInfo newCmsisPackInfo)
        {
            // firmware upgrade. here old project could be a secure project or non secured project
            if (newCmsisPackInfo.IsTrustZoneDevice && !oldCmsisPackInfo.IsSecuredProject && !newCmsisPackInfo.IsSecuredProject)
            {
                return true;
            }
            return false;
        }

        public static string GetLinkerScriptPath(string nonSecureLinkerScript, bool isAddAsLink, CmsisPackInfo oldCmsisPackInfo)
        {
            // The result is either a path relative to the old pack's unzipped folder for a linked
            // file, or Device_Startup/ plus the file name for a copied one. For example,
            // C:\pack\gcc\app.ld becomes Device_Startup/app.ld.
            string linkerScriptPath = string.Empty;
            //get nonsecure linker script path
            if (isAddAsLink)
            {
                linkerScriptPath = AcmeActionBuilder.ComputeRelativePathForLinkerScript(nonSecureLinkerScript, oldCmsisPackInfo.CmsisPackUnZippedFilePath);
            }
            else
            {
                // in case if it is a copy file, copy file will be placed under Device_Startup folder
                linkerScriptPath = @"Device_Startup/" + Path.GetFileName(nonSecureLinkerScript);
            }
            return linkerScriptPath;
        }

        public static List<AcmeFile> GetNonSecureAcmeFile(IAcmeProject acmeProject, string packBasePath)
        {
            // Rebuilds pack-style file descriptions from the stored nonsecure entries, each
            // pointing at packBasePath with no Src and the same condition id. Returns an empty
            // list when no config is stored.
            AcmeProjectConfig acmeProjectConfig = ReadAcmeProjectConfig(acmeProject);
            var nonSecureAcmeFiles = new List<AcmeFile>();
            var acmeFile = new AcmeFile();
            if (acmeProjectConfig != null)
            {
                foreach (var nonFile in acmeProjectConfig.NonsecureFilesInfo)
                {
                    // A FileTypeName of LibraryFile maps to Include, HeaderFile maps to Source,
                    // and any other value maps to LinkerScript.
                    acmeFile = new AcmeFile()
                    {
                        Name = nonFile.FileName,
                        Category = nonFile.FileTypeName == "LibraryFile" ? AcmeFileCategoryEnum.Include : nonFile.FileTypeName == "HeaderFile" ? AcmeFileCategoryEnum.Source : AcmeFileCategoryEnum.LinkerScript,
                        PackBasePath = packBasePath,
                        Src = null,
                        ConditionId = "ARMCC, GCC, IAR"
                    };
                    // Source entries get a Config\ prefix and the Config attribute, so a
                    // HeaderFile x.h becomes Config\x.h. LinkerScript entries get Device_Startup\
                    // and the Linkerscript attribute, while Include entries keep their bare name.
                    if (acmeFile.Category == AcmeFileCategoryEnum.Source)
                    {
                        acmeFile.Name = @"Config\" + acmeFile.Name;
                        acmeFile.Attribute = AcmeFileAttributeEnum.Config;
                    }
                    if (acmeFile.Category == AcmeFileCategoryEnum.LinkerScript)
                    {
                        acmeFile.Name = @"Device_Startup\" + acmeFile.Name;
                        acmeFile.Attribute = AcmeFileAttributeEnum.Linkerscript;
                    }
                    nonSecureAcmeFiles.Add(acmeFile);
                }
            }
            return nonSecureAcmeFiles;
        }

        public static List<NonsecureCmsisFilesPathInfo> GetNonsecureCmsisFilesPathInfo(IAcmeProject acmeProject)
        {
            AcmeProjectConfig acmeProjectConfig = ReadAcmeProjectConfig(acmeProject);
            var result = new List<NonsecureCmsisFilesPathInfo>();
            if (acmeProjectConfig != null)
            {
                // Each stored nonsecure entry becomes one path info with its type, path and link
                // flag. The paths are already absolute because ReadAcmeProjectConfig has resolved
                // them.
                var listOfNonSecureFiles = acmeProjectConfig.NonsecureFilesInfo.Select(file => new NonsecureCmsisFilesPathInfo(file.FileTypeName, file.OriginalFilePath, file.AddAsLink)).ToList();
                result.AddRange(listOfNonSecureFiles);
                return result;
            }
            return result;
        }

        /// <summary>
        /// Returns the hash value for the file specified
        /// </summary>
        /// <param name="acmeProject">acme project</param>
        /// <param name="relativeSourceFileLocation">relative path of the source file</param>
        /// <returns></returns>
        public static string ComputeHashValue(IAcmeProject acmeProject, string relativeSourceFileLocation, bool isConfig)
        {
            // A null project or a missing file gives an empty string, which
            // GetUserEditedAcmeFilesList compares like any other hash.
            if (acmeProject == null) return "";
            string projectDirectory = Path.GetDirectoryName(acmeProject.FullName);
            string sourceFileName = Path.Combine(projectDirectory, relativeSourceFileLocation).ReplaceWithAltDirectorySeparator();
            // Config files are looked up by file name alone in the project's config folder,
            // ignoring the folders in the stored path. For example, Device\Config\a.h hashes the
            // file a.h in the config folder under the project directory.
            if (isConfig)
                sourceFileName = Path.Combine(projectDirectory, DteProjectUtils.ProjectConfigFolderName, new FileInfo(relativeSourceFileLocation).Name).ReplaceWithAltDirectorySeparator();
            return File.Exists(sourceFileName) ? sourceFileName.GetMD5Hash() : "";
        }
    }
}
