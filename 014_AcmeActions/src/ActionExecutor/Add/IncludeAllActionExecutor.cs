/*
 * Adds a list of include folder paths to every build configuration of a project that is passed in
 * as an untyped object. Execute casts the object to a DTE Project, reaches its
 * ConfigurationManager through dynamic binding, and passes Modifications as the callback for
 * ModifyAllConfigurations. For each configuration, Modifications reads the toolchain options,
 * AddToIncludeFolderPaths updates whichever tools are present, and the options are then assigned
 * back. Paths that are already present are skipped and recorded in the action info's Log, which
 * holds only the latest such entry.
 */
using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Add;
using Acme.Utils;
using EnvDTE;
using System;
using System.Collections.Generic;

namespace Acme.Actions.ActionExecutor.Add
{
    public class IncludeAllActionExecutor : ComponentActionExecutor
    {
        private readonly IncludeAllActionInfo _addIncludeAllActionInfo;
        private Project _project;

        public IncludeAllActionExecutor(IncludeAllActionInfo includeAllActionInfo)
        {
            _addIncludeAllActionInfo = includeAllActionInfo;
        }
        public override void Execute(Object projectObject)
        {
            try
            {
                _project = (Project)projectObject;
                dynamic old_ConfigurationManager;
                old_ConfigurationManager = _project.Object;
                // This call is bound at runtime, so a missing member fails here and is caught
                // below.
                old_ConfigurationManager.ConfigurationManager.ModifyAllConfigurations
                                (new Action<object>(Modifications));


            }
            catch (Exception ex)
            {
                // Any failure, including a failed cast or binding error, is rewrapped with its
                // message in the text.
                throw new Exception(
                    string.Format("Failed to add include folder path : {0}", ex.Message), ex.InnerException);
            }
        }
        private void Modifications(
                dynamic avrProjectConfigProperties)
        {
            dynamic old_avrProjectConfigProperties;
            old_avrProjectConfigProperties
                                = avrProjectConfigProperties.ToolchainOptions;

            AddToIncludeFolderPaths(old_avrProjectConfigProperties);

            // The options are read, edited and then written back once per configuration callback.
            avrProjectConfigProperties.ToolchainOptions
                                        = old_avrProjectConfigProperties;
        }
        private void AddToIncludeFolderPaths(dynamic toolchainOptions)
        {
            List<string> toolChainIncludePaths = _addIncludeAllActionInfo.IncludeFolderPaths;
            // Each of the four tools gets the same path list, and a tool whose settings are null
            // is skipped.
            if (toolchainOptions.CCompiler != null)
            {
                UpdateIncludePaths(toolchainOptions.CCompiler,
                    toolChainIncludePaths);
            }
            if (toolchainOptions.CppCompiler != null)
            {
                UpdateIncludePaths(toolchainOptions.CppCompiler,
                    toolChainIncludePaths);
            }
            if (toolchainOptions.Assembler != null)
            {
                UpdateIncludePaths(toolchainOptions.Assembler,
                    toolChainIncludePaths);
            }
            if (toolchainOptions.PreprocessingAssembler != null)
            {
                UpdateIncludePaths(
                   toolchainOptions.PreprocessingAssembler,
                    toolChainIncludePaths);
            }
        }
        public void UpdateIncludePaths(
            dynamic compiler,
            List<string> paths)
        {
            // The cast requires IncludePaths to implement IList<string>.
            var compilerIncludePaths = (IList<string>)compiler.IncludePaths;

            foreach (var path in paths)
            {
                // For example, with paths a and b where a is already present, a is logged and b is
                // added.
                if (Utilities.DirectoryPathInList(path,
                                                 compilerIncludePaths) == false)
                {
                    compiler.IncludePaths.Add(path);
                }
                else
                {
                    _addIncludeAllActionInfo.Log = new ComponentActionLogInfo
                    {
                        Status = LogStatus.INFO,
                        StatusDescription = string.Format(
                                "IncludeFolderPathAlreadyPresentCannotAdd {0} {1}",
                            path,
                            "compiler.directories.IncludePaths")
                    };
                }
            }
        }


    }
}
