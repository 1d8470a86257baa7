/*
 * Removes a library name from the linker's library list in every build configuration. Execute
 * unwraps the AvrProjectNode from the EnvDTE project and runs RemoveLibraryName through
 * ModifyAllConfigurations. Any exception is rewrapped with a remove-library message. When the
 * library is absent, an information status is reported through the global status report service if
 * one is available, and nothing else changes.
 */
using System;
using System.Linq;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Remove
{
    using Project = EnvDTE.Project;

    public class RemoveLibraryActionExecutor : ModuleActionExecutor
    {
        private RemoveLibraryActionInfo _RemoveLibraryActionInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveLibraryActionExecutor" /> class.
        /// </summary>
        /// <param name="RemoveLibraryActionInfo">Set RemoveLibrary ActionInfo object.</param>
        public RemoveLibraryActionExecutor(RemoveLibraryActionInfo RemoveLibraryActionInfo)
        {
            _RemoveLibraryActionInfo = RemoveLibraryActionInfo;
        }
        /// <summary>
        /// Performs the remove operation specified in ActionInfo.
        /// </summary>
        /// <param name="projectObject">The project object.</param>
        public override void Execute(object projectObject)
        {
            try
            {
                var project = ((Project)projectObject).Object as AvrProjectNode;
                project.ConfigurationManager.ModifyAllConfigurations(RemoveLibraryName);
            }
            catch (Exception exception)
            {
                throw new Exception(string.Format(Resources.RemoveLibraryOperationFailed, exception.Message), exception.InnerException);
            }
        }

        /// <summary>
        /// Performs a read-modify-write of the toolchain options for a single configuration.
        /// </summary>
        private void RemoveLibraryName(AvrProjectConfigProperties configProperties)
        {
            var toolchainOptions = configProperties.ToolchainOptions;
            var librariesList = toolchainOptions.Linker.Libraries;
            // Presence is matched case-insensitively. Remove is then called with the library name
            // exactly as given in the action info.
            if (librariesList.Contains(_RemoveLibraryActionInfo.LibraryName, StringComparer.InvariantCultureIgnoreCase))
            {
                librariesList.Remove(_RemoveLibraryActionInfo.LibraryName);
            }
            else
            {
                // No entry is written to the action's log here. The only trace is this status
                // report, sent once per configuration that lacks the library and skipped when the
                // service cannot be found.
                var statusReportError = string.Format(Resources.LibraryNotPresentCannotRemove, _RemoveLibraryActionInfo.LibraryName);
                var statusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                if (statusReportService != null)
                {
                    statusReportService.ReportStatus(new Status(14000, StatusSeverity.Information, statusReportError));
                }
            }
            // Writes the options back through the setter so that the edited library list is
            // applied to this configuration.
            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
