/*
 * Adds linker scripts from the ASF distribution to an ARM project. GetLinkerScriptActions builds
 * one import action per script and records each import and its module. PatchToolChain then appends
 * a -T option naming the imported script to every configuration, and
 * UpdateFrameworkConfigWithSelectedModules marks the recorded modules as added in the framework
 * config. GetLinkerScriptActions has to run before PatchToolChain, because the option uses the
 * path it stores.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using System.IO;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.PostProjectAction
{
    public class PostProjectAddLinkerScripts : PostProjectLinkerScriptActions
    {
        /// <summary>
        /// Holds the destination of the last script handled by GetLinkerScriptActions. It stays
        /// empty until that method finds a script, and AddLinkerOptions puts whatever it holds
        /// after -T.
        /// </summary>
        private string _linkerScriptFilePath = string.Empty;

        public PostProjectAddLinkerScripts(EnvDTE.Project project,
            PostProjectActionState postProjectActionState)
            : base(project, postProjectActionState)
        {
        }

        public override IList<IModuleActionInfo> GetLinkerScriptActions(McuModuleStore mcuModuleStore)
        {
            IList<IModuleActionInfo> linkerScriptActions = new List<IModuleActionInfo>();
            if (mcuModuleStore != null)
            {
                foreach (var buildModule in mcuModuleStore.BuildSpecificModules)
                {
                    // Only the first build module with at least one linker script is used; the
                    // break below ends the outer loop once its scripts are handled.
                    if (buildModule.Value.BuildLinkerScript.Count > 0)
                    {
                        foreach (var linkerScriptFile in buildModule.Value.BuildLinkerScript)
                        {
                            // The destination is under the distribution source folder and keeps
                            // the script's relative path only when the distribution follows folder
                            // structure. For "sam/linker.ld" and SrcDir "src" that is
                            // "src/sam/linker.ld", otherwise "src/linker.ld", before
                            // GetConventionalFilePath. Each script overwrites the field, so a
                            // module with several scripts leaves the last one.
                            _linkerScriptFilePath =
                                Path.Combine(AsfDistribution.SrcDir,
                                    AsfDistribution.FollowFolderStructure
                                        ? linkerScriptFile
                                        : Path.GetFileName(linkerScriptFile)).GetConventionalFilePath();
                            ImportActionInfo info = new ImportActionInfo
                            {
                                Distribution = AsfDistribution,
                                SourcePath = linkerScriptFile,
                                DestinationPath = _linkerScriptFilePath
                            };
                            linkerScriptActions.Add(info);
                            var assetItem = new ImportedFileInfo(linkerScriptFile, _linkerScriptFilePath,
                                AsfContentId, AsfVersion);
                            FilesImportedIntoProject.Add(assetItem);
                            SelectedModules.Add(buildModule.Value);
                        }
                        break;
                    }
                }
            }
            return linkerScriptActions;
        }

        public override void PatchToolChain(EnvDTE.Project project)
        {
            var avrProjectNode = project.Object as AvrProjectNode;
            if (avrProjectNode != null)
            {
                // AddLinkerOptions is applied to each configuration; a project whose object is not
                // an AvrProjectNode is left unchanged.
                avrProjectNode.ConfigurationManager.ModifyAllConfigurations(AddLinkerOptions);
            }
        }

        public override void UpdateFrameworkConfigWithSelectedModules(ProjectFrameworkConfig projectFrameworkConfig)
        {
            try
            {
                foreach(var selectedModule in SelectedModules)
                {
                    try
                    {
                        // A module already present with the same content id is left as it is;
                        // otherwise its entry is set or replaced.
                        if (projectFrameworkConfig.SelectedOptions.ContainsKey(selectedModule.Id) &&
                            selectedModule.AsfDistribution.ContentId == AsfContentId)
                        {
                            continue;
                        }
                        // The constructor receives Remove, but the initializer then sets
                        // ActionType to Add, so the stored item is an Add that carries the
                        // module's current configuration.
                        projectFrameworkConfig.SelectedOptions[selectedModule.Id] = new ModuleActionItem(selectedModule.Id, AsfContentId, ModuleSelectionActionType.Remove)
                        {
                            ActionType = ModuleSelectionActionType.Add,
                            ConfigValue = selectedModule.CurrentConfiguration
                        };
                    }
                    catch (Exception ex)
                    {
                        // A failure for one module is logged as a warning and the loop goes on
                        // with the next module.
                        Logger.LogMessage(MessageCategory.Warning, string.Format("Failed to set the option to the specified value in the Framework.config : {0} : {1} : {2}", selectedModule.Id ?? string.Empty, selectedModule.CurrentConfiguration ?? string.Empty, ex.Message), ex.InnerException);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogMessage(MessageCategory.Warning,"FailedToUpdateProjectFrameworkConfigWithSelectedOptions" + ex.Message, ex.InnerException);
            }
        }

        private void AddLinkerOptions(AvrProjectConfigProperties configProperties)
        {
            var ToolchainOptions = configProperties.ToolchainOptions;
            string linkerMiscOptions = ToolchainOptions.Linker.MiscellaneousSettings;
            // If a "-T" option already appears, at the start or after a space, the options are left
            // alone, so running this again never adds a second script.
            if ((" " + linkerMiscOptions.Trim()).Contains(" -T"))
            {
                return;
            }
            StringBuilder linkerOptions = new StringBuilder(linkerMiscOptions.Trim());
            linkerOptions.Append(" -T");
            // Path.Combine turns a stored "src\linker.ld" into "..\src\linker.ld" before
            // GetConventionalFilePath. Options of "-Wl,--gc-sections" then end up as
            // "-Wl,--gc-sections -T" plus that path; empty options leave a leading space before
            // -T.
            linkerOptions.Append(Path.Combine("..\\", _linkerScriptFilePath).GetConventionalFilePath());
            ToolchainOptions.Linker.MiscellaneousSettings = linkerOptions.ToString();
            // Assigned back through the property so the configuration receives the modified
            // options object.
            configProperties.ToolchainOptions = ToolchainOptions;
            
        }
    }
}
