/*
 * Adds a library name to the linker libraries of every project configuration. Execute hands
 * AddLibraryName to the configuration manager and rethrows failures wrapped with the
 * AddLibraryOperationFailed resource text. A name that is already listed, compared ignoring case,
 * is not added. Instead, an information status goes to the status report service when it is
 * available, and the action's Log is set to an error entry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using EnvDTE;
using Teltarex.Studio.Services;
using Microsoft.VisualStudio.Shell;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Add
{
    /// <summary>
    /// AddLibraryActionExecutor to execute AddLibraryBuildOperation actions
    /// </summary>
    public class AddLibraryActionExecutor : ModuleActionExecutor
    {
        #region "private variables"
        /// <summary>
        /// Supplies LibraryName and IsCompilerLibrary and receives the Log entry written for a
        /// duplicate.
        /// </summary>
        private AddLibraryActionInfo _AddLibraryActionInfo;
        #endregion

        /// <summary>
        /// AddLibraryActionExecutor Constructor
        /// </summary>
        public AddLibraryActionExecutor(AddLibraryActionInfo AddLibraryActionInfo)
        {
            this._AddLibraryActionInfo = AddLibraryActionInfo;
        }

        /// <summary>
        /// Execute method is responsible to execute AddLibraryBuildOperation actions
        /// </summary>
        public override void Execute(object projectObject)
        {
            try
            {
                EnvDTE.Project _project = (EnvDTE.Project)projectObject;
                (_project.Object as AvrProjectNode).ConfigurationManager.ModifyAllConfigurations(AddLibraryName);
            }
            catch (Exception ex)
            {
                throw new Exception (
                    string.Format(Resources.AddLibraryOperationFailed ,ex.Message),
                    ex.InnerException 
                    );
            }
        }

        /// <summary>
        /// AddLibrary operation is responsible to add the specified library.
        /// </summary>
        private void AddLibraryName(AvrProjectConfigProperties configProperties)
        {
            ProjectToolchainOptions toolchainOptions = configProperties.ToolchainOptions;
            // The list is edited in place; Linker is used without a null check.
            IList<string> libraryNames = toolchainOptions.Linker.Libraries;

            if (!libraryNames.Contains(_AddLibraryActionInfo.LibraryName, StringComparer.InvariantCultureIgnoreCase))
            {
                // Compiler libraries go to the end of the list, and other libraries go to the
                // front. Example: with ["m"] listed, the compiler library "c" gives ["m", "c"],
                // while the non-compiler "asf" gives ["asf", "m"].
                if (_AddLibraryActionInfo.IsCompilerLibrary)
                {
                    libraryNames.Add(_AddLibraryActionInfo.LibraryName);
                }
                else
                {
                    // Each non-compiler library inserted later lands ahead of the earlier ones, so
                    // the one added last comes first.
                    libraryNames.Insert(0 , _AddLibraryActionInfo.LibraryName);
                }
            }
            else
            {
                var LibraryAlreadyPresent = string.Format(Resources.LibraryAlreadyPresentCannotAdd, _AddLibraryActionInfo.LibraryName);
                IStatusReportService _StatusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

                if (_StatusReportService != null)
                {
                    var status = new Status(14000, StatusSeverity.Information, LibraryAlreadyPresent);
                    _StatusReportService.ReportStatus(status);
                }

                // The Log entry is overwritten in each configuration where the name is a
                // duplicate, always with the same text.
                _AddLibraryActionInfo.Log = new ModuleActionLogInfo()
                {
                    Status = LogStatus.ERROR,
                    StatusDescription = LibraryAlreadyPresent
                };
            }

            configProperties.ToolchainOptions = toolchainOptions;

        }
    }
}
