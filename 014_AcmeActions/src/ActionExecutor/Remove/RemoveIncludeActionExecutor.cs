/*
 * Removes an include folder path from the project's toolchain settings in every build
 * configuration. ModifyAllConfigurations calls Modifications once for each configuration.
 * Modifications edits the C compiler include list and, when present, the assembler and
 * preprocessing assembler lists, then writes the options back. When a tool's list lacks the path,
 * an INFO log is recorded on the action info instead of an error. Failures are rethrown with the
 * include path in the message.
 */
using System;
using System.Collections.Generic;
using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Remove;
using Acme.Utils;
using Teltarex.Studio.Extensibility.Toolchain;
using EnvDTE;

namespace Acme.Actions.ActionExecutor.Remove
{
    public class RemoveIncludeActionExecutor : ComponentActionExecutor
    {
        private readonly RemoveIncludeActionInfo _removeIncludeActionInfo;
        private Project _project;

        public RemoveIncludeActionExecutor(RemoveIncludeActionInfo removeIncludeActionInfo)
        {
            _removeIncludeActionInfo = removeIncludeActionInfo;
        }

        public override void Execute(object projectObject)
        {
            try
            {
                _project = (Project)projectObject;
                dynamic prjProperties = _project.Object;
                // The project's Object is used through dynamic, so ConfigurationManager and
                // ModifyAllConfigurations are resolved at run time.
                prjProperties.ConfigurationManager.ModifyAllConfigurations(new Action<object>(Modifications));
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Failed to remove include folder path {0} from the project toolchain settings {1}",
                                                            _removeIncludeActionInfo.IncludeFolderPath, ex.Message), ex.InnerException);
            }
        }

        private void Modifications(dynamic configProperties)
        {
            var toolchainOptions = configProperties.ToolchainOptions;
            RemoveIncludeFolderPaths(toolchainOptions);
            // Assigns the edited options object back through the configuration's ToolchainOptions
            // setter once all removals are done.
            configProperties.ToolchainOptions = toolchainOptions;
        }

        private void RemoveIncludeFolderPaths(ProjectToolchainOptions toolchainOptions)
        {
            // CCompiler is read without a null check, unlike the two assembler tools below.
            IList<string> includePaths = toolchainOptions.CCompiler.IncludePaths;
            var fullIncludePath = _removeIncludeActionInfo.IncludeFolderPath; 
            if (Utilities.DirectoryPathInList(fullIncludePath, includePaths))
            {
                // IList.Remove removes only the first matching entry.
                toolchainOptions.CCompiler.IncludePaths.Remove(fullIncludePath);
            }
            else
            {
                var statusDesc = string.Format("IncludePathNotPresentCannotRemove {0} compiler.directories.IncludePaths", fullIncludePath);
                // Each tool that lacks the path replaces the Log, so after one call only the last
                // missing tool's message remains.
                _removeIncludeActionInfo.Log = new ComponentActionLogInfo {Status = LogStatus.INFO, StatusDescription = statusDesc};
            }

            // A null Assembler or PreprocessingAssembler is skipped without any log.
            if (toolchainOptions.Assembler != null)
            {
                includePaths = toolchainOptions.Assembler.IncludePaths;
                if (Utilities.DirectoryPathInList(fullIncludePath, includePaths))
                {
                    toolchainOptions.Assembler.IncludePaths.Remove(fullIncludePath);
                }
                else
                {
                    var statusDesc = string.Format("IncludePathNotPresentCannotRemove {0} assembler.general.IncludePaths", fullIncludePath);
                    _removeIncludeActionInfo.Log = new ComponentActionLogInfo {Status = LogStatus.INFO, StatusDescription = statusDesc};
                }
            }
            if (toolchainOptions.PreprocessingAssembler != null)
            {
                includePaths = toolchainOptions.PreprocessingAssembler.IncludePaths;
                if (Utilities.DirectoryPathInList(fullIncludePath, includePaths))
                {
                    toolchainOptions.PreprocessingAssembler.IncludePaths.Remove(fullIncludePath);
                }
                else
                {
                    var statusDesc = string.Format("IncludePathNotPresentCannotRemove {0} preprocessingassembler.general.IncludePaths", fullIncludePath);
                    _removeIncludeActionInfo.Log = new ComponentActionLogInfo {Status = LogStatus.INFO, StatusDescription = statusDesc};
                }
            }
        }
    }
}
