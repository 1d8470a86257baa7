/*
 * Adds a library search folder to the linker search paths of every project configuration. Execute
 * stores the project and hands AddLibraryPath to the configuration manager, rethrowing failures
 * wrapped with the AddLibrarySearchPathOperationFailed resource text. When the action names a
 * distribution that CustomDistributionUtil allows to be linked, the folder is replaced by that
 * distribution's absolute path before the check. A folder that DirectoryHelper already finds in
 * the list is not added; an information status is reported when the service is available, and the
 * action's Log gets an error entry.
 */
using System;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Utils;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using EnvDTE;
using Teltarex.Studio.Services;
using Microsoft.VisualStudio.Shell;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Add
{
    /// <summary>
    /// AddLibraryPathActionExecutor to execute AddLibraryPathBuildOperation actions
    /// </summary>
    public class AddLibraryPathActionExecutor : ModuleActionExecutor
    {
        #region "private variables"
        private AddLibraryPathActionInfo _AddLibraryPathActionInfo;
        /// <summary>
        /// Filled in by Execute so AddLibraryPath can hand the project to CanAddFilesAsLink; it
        /// must be set before the configurations are walked.
        /// </summary>
        private EnvDTE.Project _project = null;
        #endregion

        /// <summary>
        /// AddLibraryPathActionExecutor Constructor
        /// </summary>
        public AddLibraryPathActionExecutor(AddLibraryPathActionInfo AddLibraryPathActionInfo)
        {
            this._AddLibraryPathActionInfo = AddLibraryPathActionInfo;
        }

        /// <summary>
        /// Execute method is responsible to execute AddLibraryPathBuildOperation actions
        /// </summary>
        public override void Execute(object projectObject)
        {
            try
            {
                _project = (EnvDTE.Project)projectObject;
                (_project.Object as AvrProjectNode).ConfigurationManager.ModifyAllConfigurations(AddLibraryPath);
            }
            catch (Exception ex)
            {
                throw new Exception ( string.Format ( Resources.AddLibrarySearchPathOperationFailed, ex.Message ),
                    ex.InnerException
                    );
            }

        }

        /// <summary>
        ///  AddLibraryPath operation is responsible to add the specified Library path.
        /// </summary>
        private void AddLibraryPath(AvrProjectConfigProperties configProperties)
        {
            ProjectToolchainOptions toolchainOptions = configProperties.ToolchainOptions;

            // The list is edited in place; Linker is used without a null check.
            IList<string> libraryFolderPaths = toolchainOptions.Linker.LibrarySearchPaths;
            // Kept as given when there is no distribution or the distribution cannot be linked.
            string libraryFolderPath = _AddLibraryPathActionInfo.LibraryFolderPath;

            if (_AddLibraryPathActionInfo.Distribution != null)
            {
                if (CustomDistributionUtil.CanAddFilesAsLink(_AddLibraryPathActionInfo.Distribution, _project))
                {
                    libraryFolderPath = CustomDistributionUtil.GetAbsolutePathOfCustomDistroIncludePath(
                                                                                                        _AddLibraryPathActionInfo.Distribution,
                                                                                                        _AddLibraryPathActionInfo.LibraryFolderPath);
                }
            }

            if (!DirectoryHelper.DirectoryPathInList(libraryFolderPath, libraryFolderPaths))
            {
                libraryFolderPaths.Add(libraryFolderPath);
            }
            else
            {
                // Unlike the include executor, this message names the resolved path, so it may
                // show the absolute distribution path rather than the action's original folder.
                var status = string.Format(Resources.LibrarySearchPathAlreadyPresentCannotAdd, libraryFolderPath);
                IStatusReportService _StatusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

                if (_StatusReportService != null)
                {
                    var libraryFolderPathAlreadyPresent = new Status(14000, StatusSeverity.Information, status);
                    _StatusReportService.ReportStatus(libraryFolderPathAlreadyPresent);
                }

                // The same text goes into the Log, overwriting any entry from an earlier
                // configuration.
                _AddLibraryPathActionInfo.Log = new ModuleActionLogInfo()
                {
                    Status = LogStatus.ERROR,
                    StatusDescription = status
                };
            }

            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
