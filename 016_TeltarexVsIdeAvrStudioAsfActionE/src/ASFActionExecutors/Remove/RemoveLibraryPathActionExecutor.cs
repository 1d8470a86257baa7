/*
 * Removes a library search folder from the linker search paths of every project configuration.
 * Execute stores the project and hands RemoveLibraryPath to the configuration manager, rethrowing
 * failures wrapped with the RemoveLibrarySearchPathOperationFailed resource text. The folder is
 * first resolved to the distribution's absolute path when CustomDistributionUtil allows linking. A
 * folder that DirectoryHelper does not find is left as is and is only reported as an information
 * status when the service is available; no Log entry is written.
 */
using System;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Utils;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using EnvDTE;
using Teltarex.Studio.Services;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Remove
{
    /// <summary>
    /// RemoveLibraryPathActionExecutor to execute RemoveLibraryPath actions
    /// </summary>
    public class RemoveLibraryPathActionExecutor : ModuleActionExecutor
    {
        #region "private variables"

        private RemoveLibraryPathActionInfo _RemoveLibraryPathActionInfo;
        /// <summary>
        /// Set in Execute before the configurations are walked, so RemoveLibraryPath can pass it to
        /// CanAddFilesAsLink.
        /// </summary>
        private EnvDTE.Project _project = null;

        #endregion

        /// <summary>
        /// RemoveLibraryPathActionExecutor Constructor
        /// </summary>
        public RemoveLibraryPathActionExecutor(RemoveLibraryPathActionInfo RemoveLibraryPathActionInfo)
        {
            this._RemoveLibraryPathActionInfo = RemoveLibraryPathActionInfo;
        }

        /// <summary>
        /// Execute method is responsible to execute RemoveLibraryPath actions
        /// </summary>
        public override void Execute(object projectObject)
        {
            try
            {
                _project = (EnvDTE.Project)projectObject;
                (_project.Object as AvrProjectNode).ConfigurationManager.ModifyAllConfigurations(RemoveLibraryPath);
            }
            catch (Exception ex)
            {
                throw new Exception ( 
                    string.Format(Resources.RemoveLibrarySearchPathOperationFailed, ex.Message),
                    ex.InnerException
                    );
            }

        }

        /// <summary>
        /// RemoveLibraryPath operation is responsible to remove the specified Library path.
        /// </summary>
        private void RemoveLibraryPath(AvrProjectConfigProperties configProperties)
        {
            ProjectToolchainOptions toolchainOptions = configProperties.ToolchainOptions;

            IList<string> libraryPaths = toolchainOptions.Linker.LibrarySearchPaths;
            string libraryFolderPath = _RemoveLibraryPathActionInfo.LibraryFolderPath;

            // The distribution goes straight to CanAddFilesAsLink, which decides whether the path
            // is resolved to the distribution's absolute path.
            if (CustomDistributionUtil.CanAddFilesAsLink(_RemoveLibraryPathActionInfo.Distribution, _project))
            {
                libraryFolderPath = CustomDistributionUtil.GetAbsolutePathOfCustomDistroIncludePath(
                                                                                                        _RemoveLibraryPathActionInfo.Distribution,
                                                                                                        _RemoveLibraryPathActionInfo.LibraryFolderPath);
            }

            // The removal happens only when DirectoryHelper reports the path as present.
            if (DirectoryHelper.DirectoryPathInList(libraryFolderPath, libraryPaths))
            {
                // IList.Remove drops only the first entry equal to the path and returns false when
                // no entry matches exactly.
                libraryPaths.Remove(libraryFolderPath);
            }
            else
            {
                IStatusReportService _StatusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

                if (_StatusReportService != null)
                {
                    var status = new Status(14000, StatusSeverity.Information, string.Format(Resources.LibrarySearchPathNotPresentCannotRemove, libraryFolderPath));
                    _StatusReportService.ReportStatus(status);
                }
            }
            // The options are assigned back after the edit, even when nothing was removed.
            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
