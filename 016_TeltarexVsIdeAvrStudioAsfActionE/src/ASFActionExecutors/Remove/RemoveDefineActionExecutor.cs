/*
 * Removes a preprocessor symbol from the C compiler's symbol defines in every build configuration.
 * The object-based Execute unwraps the project node and calls the internal overload. That overload
 * runs RemoveSymbolDefinitions on each configuration through ModifyAllConfigurations. When the
 * symbol is missing, an information status is reported and written to the action's log instead of
 * failing. Any exception is rewrapped with a remove-define message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Remove
{
    using Project = EnvDTE.Project;

    public class RemoveDefineActionExecutor : ModuleActionExecutor
    {
        private RemoveDefineSymbolActionInfo _RemoveDefineSymbolActionInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveDefineActionExecutor" /> class.
        /// </summary>
        /// <param name="RemoveDefineSymbolActionInfo">Set RemoveDefineSymbol ActionInfo object.</param>
        public RemoveDefineActionExecutor(RemoveDefineSymbolActionInfo RemoveDefineSymbolActionInfo)
        {
            _RemoveDefineSymbolActionInfo = RemoveDefineSymbolActionInfo;
        }
        /// <summary>
        /// Performs the remove operation specified in ActionInfo.
        /// </summary>
        /// <param name="projectObject">The project object.</param>
        public override void Execute(object projectObject)
        {
            try
            {
                // Remove the Define from Project properties.
                var project = ((Project)projectObject).Object as AvrProjectNode;
                Execute(project);
            }
            catch (Exception exception)
            {
                throw new Exception(string.Format(Resources.RemoveDefineSymbolOperationFailed, exception.Message), exception.InnerException);
            }
        }

        /// <summary>
        /// Takes the project node directly, so a caller that already holds an AvrProjectNode skips
        /// both the EnvDTE unwrapping and the exception wrapping.
        /// </summary>
        internal void Execute(AvrProjectNode projectNode)
        {
            projectNode.ConfigurationManager.ModifyAllConfigurations(RemoveSymbolDefinitions);
        }

        private void RemoveSymbolDefinitions(AvrProjectConfigProperties configProperties)
        {
            var toolchainOptions = configProperties.ToolchainOptions;
            IList<string> symbolDefines = toolchainOptions.CCompiler.SymbolDefines;

            // Presence is checked with a case-insensitive comparer. The removal then passes the
            // name as given to the list's own Remove.
            if (symbolDefines.Contains(_RemoveDefineSymbolActionInfo.SymbolName, StringComparer.InvariantCultureIgnoreCase))
            {
                symbolDefines.Remove(_RemoveDefineSymbolActionInfo.SymbolName);
            }
            else
            {
                // This runs once for each configuration that lacks the symbol. With several such
                // configurations, the Log keeps only the message from the last one visited.
                var statusReportError = string.Format(Resources.SymbolNotDefinedCannotRemove, _RemoveDefineSymbolActionInfo.SymbolName);
                var statusReportService = Package.GetGlobalService(typeof (SStatusReportService)) as IStatusReportService;
                if (statusReportService != null)
                {
                    statusReportService.ReportStatus(new Status(14000, StatusSeverity.Information, statusReportError));
                }

                _RemoveDefineSymbolActionInfo.Log = new ModuleActionLogInfo
                {
                    Status = LogStatus.INFO,
                    StatusDescription = statusReportError
                };
            }

            // Writes the options back through the setter so that the edited define list is applied
            // to this configuration.
            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
