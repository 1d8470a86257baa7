/*
 * Removes one library search folder path from the linker's library search paths in the project's
 * configurations. Execute reads the project node dynamically and passes Modifications to
 * ModifyAllConfigurations. Modifications removes the path if Utilities.DirectoryPathInList finds
 * it, otherwise records an INFO log entry, and then writes the toolchain options back. Failures
 * are rethrown wrapped in a new Exception.
 */
using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Remove;
using Acme.Utils;
using Teltarex.Studio.Extensibility.Toolchain;
using EnvDTE;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Acme.Actions.ActionExecutor.Remove
{
    public class RemoveLibrarySearchPathActionExecutor : ComponentActionExecutor
    {
        private readonly RemoveLibrarySearchPathActionInfo _removeLibraryPathActionInfo;

        public RemoveLibrarySearchPathActionExecutor(RemoveLibrarySearchPathActionInfo removeLibrarySearchPathACtionInfo)
        {
            _removeLibraryPathActionInfo = removeLibrarySearchPathACtionInfo;
        }
        /// <inheritdoc />
        public override void Execute(object projectObject)
        {
            try
            {
                dynamic projectNode = ((Project)projectObject).Object;
                projectNode.ConfigurationManager.ModifyAllConfigurations(new Action<object>(Modifications));
            }
            catch (Exception ex)
            {
                throw new Exception($"Failed to remove library search path {_removeLibraryPathActionInfo.LibrarySearchFolderPath} " +
                                    $"from the project toolchain settings {ex.Message}", ex.InnerException);
            }

        }

        private void Modifications(dynamic configProperties)
        {
            dynamic projectToolchainOptions = configProperties.ToolchainOptions;
            // Dynamic, so members such as Linker and Remove are resolved only at runtime.
            dynamic librarySearchPathsList = projectToolchainOptions.Linker.LibrarySearchPaths;

            string librarySearchFolderPath = _removeLibraryPathActionInfo.LibrarySearchFolderPath;

            // The presence check means a missing path gives a log entry, not an exception.
            if (Utilities.DirectoryPathInList(librarySearchFolderPath, librarySearchPathsList))
            {
                // Removes the exact configured string from the list.
                librarySearchPathsList.Remove(librarySearchFolderPath);
            }
            else
            {
                ComponentActionLogInfo componentActionLogInfo = new ComponentActionLogInfo()
                {
                    Status = LogStatus.INFO,
                    StatusDescription = $"LibrarySearchPathNotPresentCannotRemove {librarySearchFolderPath}"
                };

                // Each miss replaces the Log, so it ends up holding the last configuration's miss.
                _removeLibraryPathActionInfo.Log = componentActionLogInfo;
            }

            // Writes the edited options back to the configuration.
            configProperties.ToolchainOptions = projectToolchainOptions;
        }


    }
}
