/*
 * Adds an include folder to the toolchain settings through the project's dynamic object model.
 * Execute runs Modifications on every configuration. It adds the path to the C compiler and, when
 * present, to the assembler and preprocessing assembler. A path already present is logged as INFO
 * instead of being added again.
 */
using System;
using System.Collections.Generic;
using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Add;
using Acme.Utils;
using EnvDTE;

namespace Acme.Actions.ActionExecutor.Add
{
    /// <summary>
    /// Adds one include folder path to the C compiler and, where present, both assembler settings
    /// in every build configuration; the counterpart of RemoveIncludeActionExecutor.
    /// </summary>
    public class IncludeActionExecutor : ComponentActionExecutor
    {
        private readonly IncludeActionInfo _includeActionInfo;

        public IncludeActionExecutor(IncludeActionInfo includeActionInfo)
        {
            _includeActionInfo = includeActionInfo;
        }

        public override void Execute(object projectObject)
        {
            try
            {
                // The project's Object is used dynamically, so member names are resolved only at
                // run time.
                dynamic prjProperties = ((Project)projectObject).Object;
                prjProperties.ConfigurationManager.ModifyAllConfigurations(new Action<object>(Modifications));
            }
            catch (Exception ex)
            {
                // Any failure, including a missing member on the dynamic objects, comes out as one
                // exception naming the folder path.
                throw new Exception(string.Format("Failed to add include folder path {0} to the project toolchain settings {1}",
                    _includeActionInfo.IncludeFolderPath, ex.Message), ex.InnerException);
            }
        }

        private void Modifications(dynamic configProperties)
        {
            var toolchainOptions = configProperties.ToolchainOptions;
            AddIncludeFolderPath(toolchainOptions.CCompiler, "compiler.directories.IncludePaths");
            // Configurations without these tools are skipped, not treated as errors.
            if (toolchainOptions.Assembler != null)
                AddIncludeFolderPath(toolchainOptions.Assembler, "assembler.general.IncludePaths");
            if (toolchainOptions.PreprocessingAssembler != null)
                AddIncludeFolderPath(toolchainOptions.PreprocessingAssembler, "preprocessingassembler.general.IncludePaths");
            // The edited options object is assigned back to the configuration after all tools are
            // changed.
            configProperties.ToolchainOptions = toolchainOptions;
        }

        private void AddIncludeFolderPath(dynamic tool, string settingName)
        {
            // The list is changed in place. The check uses Utilities.DirectoryPathInList rather
            // than plain string equality.
            var includePaths = (IList<string>)tool.IncludePaths;
            if (!Utilities.DirectoryPathInList(_includeActionInfo.IncludeFolderPath, includePaths))
            {
                includePaths.Add(_includeActionInfo.IncludeFolderPath);
            }
            else
            {
                // Each duplicate replaces the log. When the path is already in several tools, only
                // the last tool's note remains.
                _includeActionInfo.Log = new ComponentActionLogInfo
                {
                    Status = LogStatus.INFO,
                    StatusDescription = string.Format("IncludeFolderPathAlreadyPresentCannotAdd {0} {1}", _includeActionInfo.IncludeFolderPath, settingName)
                };
            }
        }
    }
}
