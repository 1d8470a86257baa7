/*
 * Adds an include folder to the C compiler include paths in every project configuration, and also
 * to those of the C++ compiler, assembler and preprocessing assembler when each exists. Execute
 * stores the project, then passes the configuration manager a lambda that reads the toolchain
 * options, lets AddToIncludeFolderPaths edit them and assigns them back. When the action names a
 * distribution that CustomDistributionUtil allows to be linked, the folder is first turned into
 * that distribution's absolute include path. A list that already holds the folder is left alone,
 * and the action's Log gets an error entry naming that list instead.
 */
using System;
using System.Collections.Generic;

using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;

using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using Teltarex.VsIde.AvrStudio.Utils;


using EnvDTE;
using Teltarex.Studio.Extensibility.Toolchain;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Add
{
    /// <summary>
    /// AddIncludeActionExecutor to Execute AddIncludeActionInfo actions
    /// </summary>
    public class AddIncludeActionExecutor : ModuleActionExecutor
    {
        #region "private variables"
        private AddIncludeActionInfo _AddIncludeActionInfo;
        /// <summary>
        /// Set by Execute before the configurations are walked, because AddToIncludeFolderPaths
        /// passes it to CanAddFilesAsLink and has no other route to the project.
        /// </summary>
        EnvDTE.Project _project = null;
        #endregion

        /// <summary>
        /// AddIncludeActionExecutor Constructor
        /// </summary>
        public AddIncludeActionExecutor(AddIncludeActionInfo addIncludeActionInfo)
        {
            _AddIncludeActionInfo = addIncludeActionInfo;
        }

        /// <summary>
        /// Execute method to Execute AddIncludeActionInfo actions
        /// </summary>
        public override void Execute(object projectObject)
        {
            try
            {
                // Must be assigned before ModifyAllConfigurations runs the lambda that reads it.
                _project = (EnvDTE.Project)projectObject;
                (_project.Object as AvrProjectNode).ConfigurationManager.ModifyAllConfigurations((config) =>
                    {
                        ProjectToolchainOptions toolchainOptions = config.ToolchainOptions;
                        AddToIncludeFolderPaths(toolchainOptions);
                        // The edited options are assigned back to the configuration after all the
                        // tool lists have been updated.
                        config.ToolchainOptions = toolchainOptions;

                    });
            }
            catch(Exception ex)
            {
                // Wraps the caught message in the IncludeFolderPathOperationFailed resource text
                // and keeps the caught exception's InnerException.
                throw new Exception(
                    string.Format(Resources.IncludeFolderPathOperationFailed, ex.Message),
                    ex.InnerException
                    );
            }
        }

        /// <summary>
        /// AddToIncludeFolderPaths is responsible to Add new Include Folder and log when the Include Folder is already present.
        /// </summary>
        private void AddToIncludeFolderPaths(ProjectToolchainOptions toolchainOptions)
        {
            // The lists are edited in place through the references returned by each tool's
            // IncludePaths; CCompiler is used without a null check.
            IList<string> folderPaths = toolchainOptions.CCompiler.IncludePaths;
            // Starts as the folder path from the action and is kept as is when there is no
            // distribution or it cannot be linked.
            string LibraryFolderPath = _AddIncludeActionInfo.IncludeFolderPath;

            if (_AddIncludeActionInfo.Distribution != null)
            {
                if (CustomDistributionUtil.CanAddFilesAsLink(_AddIncludeActionInfo.Distribution, _project))
                {
                    LibraryFolderPath = CustomDistributionUtil.GetAbsolutePathOfCustomDistroIncludePath(
                                                                                                        _AddIncludeActionInfo.Distribution,
                                                                                                        _AddIncludeActionInfo.IncludeFolderPath);
                }
            }

            // DirectoryHelper decides whether the path already appears in the list; only a path it
            // does not find is appended.
            if (DirectoryHelper.DirectoryPathInList(LibraryFolderPath, folderPaths) == false)
            {
                toolchainOptions.CCompiler.IncludePaths.Add(LibraryFolderPath);
            }
            else
            {
                // The message uses the folder path as the action gave it, not the resolved
                // absolute path.
                var includeFolderPathAlreadyPresent = string.Format(Resources.IncludeFolderPathAlreadyPresentCannotAdd, _AddIncludeActionInfo.IncludeFolderPath, "compiler.directories.IncludePaths");

                // Log keeps only the last entry, so when several tools already list the folder,
                // the last tool checked determines the message.
                _AddIncludeActionInfo.Log = new ModuleActionLogInfo()
                {
                    Status = LogStatus.ERROR,
                    StatusDescription = includeFolderPathAlreadyPresent
                };
            }

            // Each further tool is checked on its own with the same resolved path, so a folder
            // already in one list is still added to the others.
            if (toolchainOptions.CppCompiler != null)
            {
                folderPaths = toolchainOptions.CppCompiler.IncludePaths;
                if (DirectoryHelper.DirectoryPathInList(LibraryFolderPath, folderPaths) == false)
                {
                    toolchainOptions.CppCompiler.IncludePaths.Add(LibraryFolderPath);
                }
                else
                {
                    var includeFolderPathAlreadyPresent = string.Format(Resources.IncludeFolderPathAlreadyPresentCannotAdd, _AddIncludeActionInfo.IncludeFolderPath, "assembler.general.IncludePaths");

                    _AddIncludeActionInfo.Log = new ModuleActionLogInfo()
                    {
                        Status = LogStatus.ERROR,
                        StatusDescription = includeFolderPathAlreadyPresent
                    };
                }
            }

            if (toolchainOptions.Assembler != null)
            {
                folderPaths = toolchainOptions.Assembler.IncludePaths;
                if (DirectoryHelper.DirectoryPathInList(LibraryFolderPath, folderPaths) == false)
                {
                    toolchainOptions.Assembler.IncludePaths.Add(LibraryFolderPath);
                }
                else
                {
                    var includeFolderPathAlreadyPresent = string.Format(Resources.IncludeFolderPathAlreadyPresentCannotAdd, _AddIncludeActionInfo.IncludeFolderPath, "assembler.general.IncludePaths");

                    _AddIncludeActionInfo.Log = new ModuleActionLogInfo()
                    {
                        Status = LogStatus.ERROR,
                        StatusDescription = includeFolderPathAlreadyPresent
                    };
                }
            }

            if (toolchainOptions.PreprocessingAssembler != null)
            {
                folderPaths = toolchainOptions.PreprocessingAssembler.IncludePaths;
                if (DirectoryHelper.DirectoryPathInList(LibraryFolderPath, folderPaths) == false)
                {
                    toolchainOptions.PreprocessingAssembler.IncludePaths.Add(LibraryFolderPath);
                }
                else
                {
                    var includeFolderPathAlreadyPresent = string.Format(Resources.IncludeFolderPathAlreadyPresentCannotAdd, _AddIncludeActionInfo.IncludeFolderPath, "preprocessingassembler.general.IncludePaths");

                    _AddIncludeActionInfo.Log = new ModuleActionLogInfo()
                    {
                        Status = LogStatus.ERROR,
                        StatusDescription = includeFolderPathAlreadyPresent
                    };
                }
            }
        }
    }
}
