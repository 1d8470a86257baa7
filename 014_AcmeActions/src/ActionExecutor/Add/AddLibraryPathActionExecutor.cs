/*
 * Adds one library folder to the linker's library search paths of a project's configurations.
 * Execute casts the project, reaches its automation object dynamically and passes AddLibraryPath
 * to the configuration manager's ModifyAllConfigurations, which calls it with each configuration's
 * properties. AddLibraryPath adds the path only when it is not already listed; otherwise it
 * records an INFO log on the action info. Any failure is rethrown with the folder path in the
 * message.
 */
using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Add;
using Acme.Utils;
using EnvDTE;
using System;

namespace Acme.Actions.ActionExecutor.Add
{
    public class AddLibraryPathActionExecutor : ComponentActionExecutor
    {
        private AddLibraryPathActionInfo _addLibraryPathActionInfo;
        private Project _project;
        public AddLibraryPathActionExecutor(AddLibraryPathActionInfo addLibraryPathActionInfo)
        {
            this._addLibraryPathActionInfo = addLibraryPathActionInfo;
        }

        public override void Execute(object project)
        {
            try
            {
                // Throws InvalidCastException if the argument is not an EnvDTE Project; the catch
                // below rewraps it.
                this._project = (Project)project;
                dynamic projectObject = this._project.Object;
                projectObject.ConfigurationManager.ModifyAllConfigurations(new Action<object>(this.AddLibraryPath));
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Failed to add library search path {0} to the project toolchain settings. {1}",
                    this._addLibraryPathActionInfo.LibraryFolderPath, ex.Message), ex.InnerException);
            }
        }

        private void AddLibraryPath(dynamic projectConfigProperties)
        {
            dynamic toolchainOptions = projectConfigProperties.ToolchainOptions;
            dynamic searchPaths = toolchainOptions.Linker.LibrarySearchPaths;

            string libraryPath = this._addLibraryPathActionInfo.LibraryFolderPath;
            // Duplicate detection is left to Utilities.DirectoryPathInList, so whatever path
            // matching it does decides what counts as already present.
            if (!Utilities.DirectoryPathInList(libraryPath, searchPaths))
            {
                searchPaths.Add(libraryPath);
            }
            else
            {
                string logError = "Cannot not add library search path . Already present" +libraryPath;
                // The log is replaced rather than appended, so if the path is present in several
                // configurations only the last one's entry remains.
                this._addLibraryPathActionInfo.Log = new ComponentActionLogInfo() { Status = LogStatus.INFO, StatusDescription = logError };
            }
            // Writes the modified options object back onto the configuration properties.
            projectConfigProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
