/*
 * Removes each listed include folder path from the C compiler's include paths, and also from the
 * assembler and preprocessing-assembler include paths when those tools exist, in the project's
 * configurations. Execute casts its argument to an EnvDTE Project, reads its Object as a dynamic
 * project node, and hands Modifications to ModifyAllConfigurations as the callback. Modifications
 * reads ToolchainOptions, strips the paths through RemoveIncludeFolderPaths, then assigns the
 * options back. A path missing from a tool's list is not an error: an INFO entry is written to the
 * action info's Log instead. Any exception is rethrown wrapped in a new Exception.
 */
using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Remove;
using Acme.Utils;
using Teltarex.Studio.Extensibility.Toolchain;
using EnvDTE;
using System;
using System.Collections.Generic;
namespace Acme.Actions.ActionExecutor.Remove
{
    public class RemoveIncludeAllActionExecutor : ComponentActionExecutor
    {
        private readonly RemoveIncludeAllActionInfo _removeIncludeAllActionInfo;
        /// <summary>
        /// Set only in Execute; the callback methods do not read it.
        /// </summary>
        private Project _project;

        public RemoveIncludeAllActionExecutor(RemoveIncludeAllActionInfo removeIncludeAllActionInfo)
        {
            _removeIncludeAllActionInfo = removeIncludeAllActionInfo;
        }

        /// <inheritdoc />
        public override void Execute(object projectObject)
        {
            try
            {
                _project = (Project)projectObject;
                dynamic projectNode = _project.Object;
                // Modifications receives a configuration properties object from
                // ModifyAllConfigurations.
                projectNode.ConfigurationManager.ModifyAllConfigurations(new Action<object>(Modifications));
            }
            catch (Exception ex)
            {
                throw new Exception($"Failed to remove include folder paths {_removeIncludeAllActionInfo.IncludeFolderPaths} from the project toolchain settings {ex.Message}", ex.InnerException);
            }
        }
        private void Modifications(dynamic configProperties)
        {
            dynamic projectToolchainOptions = configProperties.ToolchainOptions;
            RemoveIncludeFolderPaths(projectToolchainOptions);

            // Stores the edited options back on the configuration once every removal has been
            // attempted.
            configProperties.ToolchainOptions = projectToolchainOptions;

        }

        /// <summary>
        /// The dynamic argument from Modifications is converted to ProjectToolchainOptions when
        /// this call binds at runtime.
        /// </summary>
        private void RemoveIncludeFolderPaths(ProjectToolchainOptions toolchainOptions)
        {
            IList<string> includePaths = toolchainOptions.CCompiler.IncludePaths;
            // Each path is checked against the compiler, then the assembler, then the
            // preprocessing assembler, and each check is independent. For example, a path found
            // only in the compiler list, with an assembler present, is removed from the compiler
            // and logs a miss for the assembler.
            foreach (string relativePath in _removeIncludeAllActionInfo.IncludeFolderPaths)
            {
                includePaths = toolchainOptions.CCompiler.IncludePaths;
                // The presence check guards the Remove call, so a path that is not found leads to
                // a log entry and the list is left as it is.
                if (Utilities.DirectoryPathInList(relativePath, includePaths))
                {
                    toolchainOptions.CCompiler.IncludePaths.Remove(relativePath);
                }

                else
                {
                    string errorMessage = string.Format("IncludePathNotPresentCannotRemove {0} compiler.directories.IncludePaths", relativePath);
                    // Log holds one entry and each miss replaces it, so after the loop it holds
                    // only the most recent miss.
                    _removeIncludeAllActionInfo.Log = new ComponentActionLogInfo()
                    {
                        Status = LogStatus.INFO,
                        StatusDescription = errorMessage
                    };

                }

                // A configuration without an assembler skips this block and writes no log entry.
                if (toolchainOptions.Assembler != null)
                {
                    // includePaths is reassigned for each tool and set back to the compiler's list
                    // at the start of each iteration.
                    includePaths = toolchainOptions.Assembler.IncludePaths;
                    if (Utilities.DirectoryPathInList(relativePath, includePaths))
                    {
                        toolchainOptions.Assembler.IncludePaths.Remove(relativePath);
                    }
                    else
                    {
                        string errorMessage = string.Format("IncludePathNotPresentCannotRemove {0} assembler.general.IncludePaths", relativePath);
                        _removeIncludeAllActionInfo.Log = new ComponentActionLogInfo()
                        {
                            Status = LogStatus.INFO,
                            StatusDescription = errorMessage
                        };
                    }
                }

                if (toolchainOptions.PreprocessingAssembler != null)
                {
                    includePaths = toolchainOptions.PreprocessingAssembler.IncludePaths;
                    if (Utilities.DirectoryPathInList(relativePath, includePaths))
                    {
                        toolchainOptions.PreprocessingAssembler.IncludePaths.Remove(relativePath);
                    }
                    else
                    {
                        string errorMessage = string.Format("IncludePathNotPresentCannotRemove {0} preprocessingassembler.general.IncludePaths", relativePath);
                        _removeIncludeAllActionInfo.Log = new ComponentActionLogInfo()
                        {
                            Status = LogStatus.INFO,
                            StatusDescription = errorMessage
                        };
                    }
                }

            }
        }


    }
}
