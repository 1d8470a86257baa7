/*
 * Adds the action's symbol to the C compiler's symbol defines in every project configuration, and
 * also to the C++ compiler's defines when one exists. Execute hands AddSymbolDefinitions to the
 * configuration manager and rethrows failures wrapped with the DefineSymbolOperationFailed
 * resource text. A symbol that is already present, compared ignoring case, is not added again.
 * Instead, an information status is sent to the status report service when that service can be
 * found, and the action's Log is set to an error entry with the same text.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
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
    /// AddDefineActionExecutor to execute AddDefineActionInfo actions
    /// </summary>
    public class AddDefineActionExecutor : ModuleActionExecutor
    {
        #region "private variables"
        /// <summary>
        /// Supplies SymbolName and receives the Log entry written when the symbol is a duplicate.
        /// </summary>
        private AddDefineSymbolActionInfo _AddDefineSymbolActionInfo;
        #endregion

        /// <summary>
        /// AddDefineActionExecutor Constructor
        /// </summary>
        public AddDefineActionExecutor(AddDefineSymbolActionInfo addDefineSymbolActionInfo)
        {
            _AddDefineSymbolActionInfo = addDefineSymbolActionInfo;
        }

        /// <summary>
        /// Execute method Execute AddDefineSymbol flags operations
        /// </summary>
        public override void Execute(object projectObject)
        {
            try
            {
                EnvDTE.Project _project = (EnvDTE.Project)projectObject;
                (_project.Object as AvrProjectNode).ConfigurationManager.ModifyAllConfigurations(AddSymbolDefinitions);
            }
            catch (Exception ex)
            {
                throw new Exception (
                    string.Format(Resources.DefineSymbolOperationFailed,ex.Message),
                    ex.InnerException
                    );
            }

        }

        /// <summary>
        /// AddSymbolDefinitions is responsible to Add new Symbol Defination
        /// </summary>
        private void AddSymbolDefinitions(AvrProjectConfigProperties configProperties)
        {
            ProjectToolchainOptions toolchainOptions = configProperties.ToolchainOptions;
            // The list is edited in place, so the Add below changes the C compiler options held in
            // toolchainOptions; CCompiler is dereferenced without a null check.
            IList<string> constList = toolchainOptions.CCompiler.SymbolDefines;

            // Because case is ignored, "F_CPU" counts as present when "f_cpu" is already listed.
            if (constList.Contains(_AddDefineSymbolActionInfo.SymbolName, StringComparer.InvariantCultureIgnoreCase) == false)
            {
                constList.Add(_AddDefineSymbolActionInfo.SymbolName);
            }
            else
            {
                string StatusDescription = string.Format(Resources.DefineSymbolAlreadyPresentCannotAdd, _AddDefineSymbolActionInfo.SymbolName);
                // The service is looked up on each duplicate; when it is unavailable, only the Log
                // entry is written.
                IStatusReportService _StatusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

                if (_StatusReportService != null)
                {
                    var status = new Status(14000, StatusSeverity.Information, StatusDescription);
                    _StatusReportService.ReportStatus(status);
                }

                // Log holds a single entry, so a later duplicate in the C++ list or in another
                // configuration replaces this one with the same text.
                _AddDefineSymbolActionInfo.Log = new ModuleActionLogInfo()
                {
                    Status = LogStatus.ERROR,
                    StatusDescription = StatusDescription
                };
            }

            // C++ defines are checked separately, so a symbol missing there is still added even if
            // the C list already had it.
            if (toolchainOptions.CppCompiler != null)
            {
                if (!toolchainOptions.CppCompiler.SymbolDefines.Contains(_AddDefineSymbolActionInfo.SymbolName, StringComparer.InvariantCultureIgnoreCase))
                {
                    toolchainOptions.CppCompiler.SymbolDefines.Add(_AddDefineSymbolActionInfo.SymbolName);

                }
                else
                {
                    string StatusDescription = string.Format(Resources.DefineSymbolAlreadyPresentCannotAdd, _AddDefineSymbolActionInfo.SymbolName);
                    IStatusReportService _StatusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

                    if (_StatusReportService != null)
                    {
                        var status = new Status(14000, StatusSeverity.Information, StatusDescription);
                        _StatusReportService.ReportStatus(status);
                    }

                    _AddDefineSymbolActionInfo.Log = new ModuleActionLogInfo()
                    {
                        Status = LogStatus.ERROR,
                        StatusDescription = StatusDescription
                    };
                }
            }
            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
