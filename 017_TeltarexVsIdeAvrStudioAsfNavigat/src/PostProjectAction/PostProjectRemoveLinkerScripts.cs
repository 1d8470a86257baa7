using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Project.Management;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.PostProjectAction
{
    /// <summary>
    /// Removes the build specific linker scripts from the project.
    /// </summary>
    public class PostProjectRemoveLinkerScripts : PostProjectLinkerScriptActions
    {
        private string _linkerScriptFilePath = string.Empty;

        public PostProjectRemoveLinkerScripts(EnvDTE.Project project, PostProjectActionState postProjectActionState) : base(project, postProjectActionState)
        {
        }

        public override IList<IModuleActionInfo> GetLinkerScriptActions(McuModuleStore mcuModuleStore)
        {
            var moduleActionInfoList = new List<IModuleActionInfo>();
            // A null store yields an empty list, which makes Execute return early.
            if (null == mcuModuleStore) return moduleActionInfoList;
            // Find the first build specific module that has linker scripts.
            foreach (var keyModulePair in mcuModuleStore.BuildSpecificModules)
            {
                // Modules without linker scripts are skipped; only the first module that has some
                // is used, because of the break below.
                if (keyModulePair.Value.BuildLinkerScript.Count <= 0) continue;
                // Add the linker script to the action.
                foreach (var buildSpecificLinkerScript in keyModulePair.Value.BuildLinkerScript)
                {
                    // The field keeps the last path added and DeleteLinkerOptions uses it later,
                    // so with several scripts only the last one's option is removed. With
                    // FollowFolderStructure off, only the file name is kept under SrcDir.
                    _linkerScriptFilePath = Path.Combine(AsfDistribution.SrcDir, (AsfDistribution.FollowFolderStructure ? (buildSpecificLinkerScript) : Path.GetFileName(buildSpecificLinkerScript))).GetConventionalFilePath();
                    var action = new DeleteActionInfo { Path = _linkerScriptFilePath };
                    moduleActionInfoList.Add(action);
                    FilesDeletedFromProject.Add(_linkerScriptFilePath);
                    // The module is added once per script, so it can appear more than once; the
                    // config update tolerates repeats by checking ContainsKey.
                    SelectedModules.Add(keyModulePair.Value);
                }
                break;
            }
            return moduleActionInfoList;
        }

        public override void PatchToolChain(EnvDTE.Project project)
        {
            // Projects that are not AvrProjectNode are left unpatched.
            var projectNode = project.Object as AvrProjectNode;
            if (null != projectNode)
            {
                // Delete the linker script option from all configurations.
                projectNode.ConfigurationManager.ModifyAllConfigurations(DeleteLinkerOptions);
            }
        }

        public override void UpdateFrameworkConfigWithSelectedModules(ProjectFrameworkConfig projectFrameworkConfig)
        {
            // Failures are logged and swallowed so the post-project action keeps running.
            try
            {
                // Delete the selected module in framework config.
                // If the module is already deleted no exception is thrown.
                foreach (var module in SelectedModules)
                {
                    // A per-module try lets one failing module not stop removal of the others.
                    try
                    {
                        if (!projectFrameworkConfig.SelectedOptions.ContainsKey(module.Id))
                            continue;

                        // Remove the additional dependency for all configuration.
                        projectFrameworkConfig.SelectedOptions.Remove(module.Id);
                    }
                    catch (Exception ex)
                    {
                        // Log the exception if framework config reading 
                        // or change of option failure because 
                        // post project action should not stop.
                        Logger.LogMessage(MessageCategory.Debug,
                                          string.Format("Failed to set the option to the specified value in the Framework.config : {0} : {1} : {2}",
                                                          module.Id ?? string.Empty,
                                                          module.CurrentConfiguration ?? string.Empty,
                                                          ex.Message)
                                         , ex.InnerException);
                    }
                }
            }
            catch (Exception exception)
            {
                // Log the exception if framework config reading 
                // or change of option failure because 
                // post project action should not stop.
                Logger.LogMessage(MessageCategory.Debug, "FailedToUpdateProjectFrameworkConfigWithSelectedOptions" + exception.Message, exception.InnerException);
            }
        }

        private void DeleteLinkerOptions(AvrProjectConfigProperties configProperties)
        {
            var toolchainOptions = configProperties.ToolchainOptions;
            var userSettings = toolchainOptions.Linker.MiscellaneousSettings;
            // The option is stored relative to the parent folder, for example a script path
            // "src\\a.ld" gives " -T..\\src\\a.ld".
            string includeString = " -T" + Path.Combine("..\\", _linkerScriptFilePath).GetConventionalFilePath();
            // Remove only if present in the settings.

            if (!userSettings.Trim().Contains(includeString.Trim())) return;

            // Both the spaced and the trimmed form are replaced so the option is removed whether
            // or not it begins the trimmed settings.
            var builder = new StringBuilder(userSettings.Trim());
            builder.Replace(includeString, string.Empty);
            builder.Replace(includeString.Trim(), string.Empty);
            toolchainOptions.Linker.MiscellaneousSettings = builder.ToString();
            // The options object is assigned back so the configuration stores the change.
            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
