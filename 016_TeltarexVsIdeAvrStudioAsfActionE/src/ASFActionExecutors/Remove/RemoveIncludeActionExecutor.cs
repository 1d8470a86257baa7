/*
 * Removes one include directory from the C compiler, assembler and preprocessing assembler include
 * lists in every build configuration. Execute stores the EnvDTE project in a field and then runs a
 * lambda over each configuration that reads the options, edits them and writes them back.
 * RemoveIncludeFolderPaths needs that stored project for the distribution check. When the
 * distribution allows files to be added as links, the path to remove is first turned into the
 * absolute path of the custom distribution's include folder. A missing path is not an error; it is
 * only recorded in the action's log as information.
 */
using System;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Utils;
using EnvDTE;
using Teltarex.Studio.Extensibility.Toolchain;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Remove
{
    using Project = EnvDTE.Project;

    public class RemoveIncludeActionExecutor : ModuleActionExecutor
    {
        private RemoveIncludeActionInfo _RemoveIncludeActionInfo;
        /// <summary>
        /// Set at the start of Execute and read by RemoveIncludeFolderPaths, so it must be assigned
        /// before the configuration callback runs.
        /// </summary>
        private Project _project;
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveIncludeActionExecutor" /> class.
        /// </summary>
        /// <param name="RemoveIncludeActionInfo">Set RemoveIncludePath ActionInfo object.</param>
        public RemoveIncludeActionExecutor(RemoveIncludeActionInfo RemoveIncludeActionInfo)
        {
            _RemoveIncludeActionInfo = RemoveIncludeActionInfo;
        }

        /// <summary>
        /// Performs the Remove operation specified in ActionInfo.
        /// </summary>
        /// <param name="projectObject">The project object.</param>
        public override void Execute(object projectObject)
        {
            try
            {
                // Stored before ModifyAllConfigurations is called so that the callback can reach
                // it.
                _project = ((Project)projectObject);
                (_project.Object as AvrProjectNode).ConfigurationManager.ModifyAllConfigurations(config =>
                {
                    var toolchainOptions = config.ToolchainOptions;
                    RemoveIncludeFolderPaths(toolchainOptions);
                    config.ToolchainOptions = toolchainOptions;
                });
            }
            catch (Exception exception)
            {
                throw new Exception(string.Format(Resources.RemoveIncludePathOperationFailed, exception.Message), exception.InnerException);
            }
        }

        /// <summary>
        /// Removes the specified include folder from C Compiler, Preprocessing assembler and Assembler paths in toolchainOptions.
        /// </summary>
        private void RemoveIncludeFolderPaths(ProjectToolchainOptions toolchainOptions)
        {
            // The C compiler list is always examined. The assembler and preprocessing assembler
            // lists below are examined only when those sections exist.
            var includePaths = toolchainOptions.CCompiler.IncludePaths;

            var includeFolderPathToRemove = _RemoveIncludeActionInfo.IncludeFolderPath;
            // For linked distributions the path to remove is the absolute path built by
            // GetAbsolutePathOfCustomDistroIncludePath. Otherwise the path from the action info is
            // used as it stands.
            if (CustomDistributionUtil.CanAddFilesAsLink(_RemoveIncludeActionInfo.Distribution, _project))
            {
                includeFolderPathToRemove = CustomDistributionUtil.GetAbsolutePathOfCustomDistroIncludePath(_RemoveIncludeActionInfo.Distribution, _RemoveIncludeActionInfo.IncludeFolderPath);
            }

            // DirectoryHelper.DirectoryPathInList decides whether the path is present. The list's
            // Remove is then called with the same computed string.
            if (DirectoryHelper.DirectoryPathInList(includeFolderPathToRemove, includePaths))
            {
                toolchainOptions.CCompiler.IncludePaths.Remove(includeFolderPathToRemove);
            }
            else
            {
                // Each missing-path message replaces the previous Log. Across the three lists and
                // every configuration, only the last message survives; for example, a path absent
                // from both assembler lists leaves the preprocessing assembler message.
                var statusReportError = string.Format(Resources.IncludePathNotPresentCannotRemove, includeFolderPathToRemove, "compiler.directories.IncludePaths");
                _RemoveIncludeActionInfo.Log = new ModuleActionLogInfo()
                {
                    Status = LogStatus.INFO,
                    StatusDescription = statusReportError
                };
            }

            // The two assembler sections are handled independently, so both are edited when both
            // exist.
            if (toolchainOptions.Assembler != null)
            {
                includePaths = toolchainOptions.Assembler.IncludePaths;
                if (DirectoryHelper.DirectoryPathInList(includeFolderPathToRemove, includePaths))
                {
                    toolchainOptions.Assembler.IncludePaths.Remove(includeFolderPathToRemove);
                }
                else
                {
                    // The last format argument names the list that lacked the path, so the logged
                    // message shows which of the three lists failed.
                    var statusReportError = string.Format(Resources.IncludePathNotPresentCannotRemove, includeFolderPathToRemove, "assembler.general.IncludePaths");
                    _RemoveIncludeActionInfo.Log = new ModuleActionLogInfo()
                    {
                        Status = LogStatus.INFO,
                        StatusDescription = statusReportError
                    };
                }
            }

            if (toolchainOptions.PreprocessingAssembler != null)
            {
                includePaths = toolchainOptions.PreprocessingAssembler.IncludePaths;
                if (DirectoryHelper.DirectoryPathInList(includeFolderPathToRemove, includePaths))
                {
                    toolchainOptions.PreprocessingAssembler.IncludePaths.Remove(includeFolderPathToRemove);
                }
                else
                {
                    var statusReportError = string.Format(Resources.IncludePathNotPresentCannotRemove, includeFolderPathToRemove, "preprocessingassembler.general.IncludePaths");
                    _RemoveIncludeActionInfo.Log = new ModuleActionLogInfo()
                    {
                        Status = LogStatus.INFO,
                        StatusDescription = statusReportError
                    };
                }
            }
        }      
    }
}
