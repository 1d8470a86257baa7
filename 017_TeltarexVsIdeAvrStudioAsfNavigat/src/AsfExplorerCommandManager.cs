/*
 * Decides, each time Visual Studio asks for a menu command's status, whether the ASF explorer
 * commands are shown and enabled. OnMenuItemBeforeQueryStatus ignores commands outside the ASF
 * explorer command set and picks a check by command ID. That check fills an ASFQueryStatusResult,
 * which SetAccessSpecificsToMenuItem turns into the command's Supported and Enabled flags; the
 * project-node handlers also set Visible. The checks read the first selected project and the
 * global debugging, build and language state through ProjectUtilities. Any exception they raise is
 * reported through the shared StatusReporter with code 12000, and the result stays HIDDEN.
 */
using System;
using System.ComponentModel.Design;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using EnvDTE;
using Teltarex.Studio.Services;
using Microsoft.VisualStudio.Shell;
using Teltarex.VsIde.AvrStudio.Asf.Common.AppBuilder;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator
{
    using Project = EnvDTE.Project;
    public class AsfExplorerCommandManager
    {
        /// <summary>
        /// Fetched once when the type is first used and shared by all instances; if the service is
        /// unavailable this is null, and the ?. calls below then skip reporting.
        /// </summary>
        private static readonly IStatusReportService StatusReporter = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

        public void OnMenuItemBeforeQueryStatus(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;
            ASFQueryStatusResult result = ASFQueryStatusResult.HIDDEN;
            // Commands from other command sets, or with an ID not matched below, keep whatever
            // state they already had.
            if (menuCommand != null && menuCommand.CommandID.Guid == GuidList.guidAsfExplorerCmdSet)
            {
                switch (menuCommand.CommandID.ID)
                {
                    // Enabled whenever no debug session runs, whatever project is selected.
                    case (int)PkgCmdIDList.cmdIdAsfModuleExplorerToolWindow:
                        this.HandleASFMenuDebugMode(ref result);
                        SetAccessSpecificsToMenuItem(menuCommand, result);
                        break;
                    case (int)PkgCmdIDList.cmdAddBoard:
                    case (int)PkgCmdIDList.cmdAddBoardFromProject:
                        // The project-node handlers also set Visible, while the other cases only
                        // change Supported and Enabled.
                        this.HandleAddBoardProjectNodeMenu(menuCommand, result);
                        break;
                    case (int)PkgCmdIDList.cmdidEditWithAppBuilder:
                    case (int)PkgCmdIDList.cmdInvokeAppBuilderFromToolBar:
                        // Toolbar and edit commands skip the Acme check that the project-node
                        // variants apply first.
                        this.GetQueryStatusResultForInvokeAppBuilder(ref result);
                        SetAccessSpecificsToMenuItem(menuCommand, result);
                        break;
                    case (int)PkgCmdIDList.cmdInvokeAppBuilderFromItemNode:
                    case (int)PkgCmdIDList.cmdInvokeAppBuilderFromProjectNode:
                        this.HandleAppBuilderProjectNodeMenu(menuCommand, result);
                        break;
                }
            }
        }

        private void HandleAppBuilderProjectNodeMenu(MenuCommand menuCommand, ASFQueryStatusResult asfQueryStatusResult)
        {
            // Acme projects hide the item without running the query, so Enabled and Supported keep
            // their previous values.
            if (ProjectUtilities.IsAcmeProject(ProjectUtilities.GetFirstSelectedProject()))
            {
                //Acme project not supported in AppBuilder selection. (AppBuilder limitation)
                menuCommand.Visible = false;
                return;
            }

            this.GetQueryStatusResultForInvokeAppBuilder(ref asfQueryStatusResult);
            SetAccessSpecificsToMenuItem(menuCommand, asfQueryStatusResult);
            // Set true even when the query yields HIDDEN, in which case the item shows but is
            // disabled.
            menuCommand.Visible = true;
        }

        private void HandleAddBoardProjectNodeMenu(MenuCommand menuCommand, ASFQueryStatusResult asfQueryStatusResult)
        {
            // Same Acme rule as the AppBuilder handler: the item is hidden and the query is not
            // evaluated.
            if (ProjectUtilities.IsAcmeProject(ProjectUtilities.GetFirstSelectedProject()))
            {
                //ACME project not supported in add board selection(Limitation)
                menuCommand.Visible = false;
                return;
            }

            this.GetQueryStatusResultForInvokeAddBoard(ref asfQueryStatusResult);
            SetAccessSpecificsToMenuItem(menuCommand, asfQueryStatusResult);
            menuCommand.Visible = true;
        }

        private static void SetAccessSpecificsToMenuItem(MenuCommand menuCommand, ASFQueryStatusResult asfQueryStatusResult)
        {
            if (menuCommand != null && menuCommand.CommandID.Guid == GuidList.guidAsfExplorerCmdSet)
            {
                // A HIDDEN result only disables the command and returns without touching
                // Supported; any other result marks it supported and enabled exactly when the
                // ENABLED flag is present.
                if ((asfQueryStatusResult & ASFQueryStatusResult.HIDDEN) == ASFQueryStatusResult.HIDDEN)
                {
                    menuCommand.Enabled = false;
                    return;
                }
                menuCommand.Supported = true;
                menuCommand.Enabled = asfQueryStatusResult.HasFlag(ASFQueryStatusResult.ENABLED);
            }
        }

        internal void GetQueryStatusResultForInvokeAddBoard(ref ASFQueryStatusResult result)
        {
            // Starts HIDDEN so that an exception from any check below leaves the command hidden.
            result = ASFQueryStatusResult.HIDDEN;
            try
            {
                var firstProject = ProjectUtilities.GetFirstSelectedProject();
                if(firstProject == null)
                {
                    return;
                }
                string boardName;
                // boardName is assigned by the out call before IsNullOrEmpty reads it, because ||
                // evaluates left to right. Example: a project that is not a board template,
                // reports no board name and has no application module is enabled; one that reports
                // a board name but is not a board template is hidden.
                if (ProjectUtilities.HasProgrammingLanguage()
                    && !ProjectUtilities.IsDebuggingMode()
                    && !ProjectUtilities.IsBuildInProgress()
                    && this.IsDeviceSupportedByAsf()
                    && (firstProject.GetProject().IsBoardTemplateProject(out boardName)
                    || (String.IsNullOrEmpty(boardName) && !firstProject.GetProject().HasApplicationModule())))
                {
                    result = ASFQueryStatusResult.ENABLED;
                }
                else
                {
                    result = ASFQueryStatusResult.HIDDEN;
                }
            }
            catch (Exception ex)
            {
                // The exception is reported and swallowed so it does not propagate out of the
                // status query; result is still HIDDEN here.
                IStatus message = new Status(12000, StatusSeverity.Error, ex.Message, ex.InnerException);
                (StatusReporter as IStatusReportService)?.ReportStatus(message);
            }
        }

        internal void GetQueryStatusResultForInvokeAppBuilder(ref ASFQueryStatusResult result)
        {
            result = ASFQueryStatusResult.HIDDEN;
            try
            {
                
                // Same conditions as the add-board query, without the board-template and
                // application-module test.
                if (ProjectUtilities.HasProgrammingLanguage()
                    && !ProjectUtilities.IsDebuggingMode()
                    && !ProjectUtilities.IsBuildInProgress()
                    && this.IsDeviceSupportedByAsf())
                {
                    result = ASFQueryStatusResult.ENABLED;
                }
                else
                {
                    result = ASFQueryStatusResult.HIDDEN;
                }
            }
            catch(Exception ex)
            {
                IStatus message = new Status(12000, StatusSeverity.Error, ex.Message, ex.InnerException);
                (StatusReporter as IStatusReportService)?.ReportStatus(message);
            }
        }

        private bool IsDeviceSupportedByAsf()
        {
            // Stays false when no project is selected or when the compatibility check throws.
            bool result = false;
            try
            {
                Project project = ProjectUtilities.GetFirstSelectedProject();

                if (project != null)
                {
                    result = AppBuilderCompatibility.IsDeviceSupportedByAsf(project);
                }
            }
            catch (Exception ex)
            {
                IStatus message = new Status(12000, StatusSeverity.Error, ex.Message, ex.InnerException);
                (StatusReporter as IStatusReportService)?.ReportStatus(message);
            }
            return result;
        }

        private void HandleASFMenuDebugMode(ref ASFQueryStatusResult result)
        {
            // Both branches below overwrite this: ENABLED outside a debug session, HIDDEN during
            // one.
            result = ASFQueryStatusResult.NOTSUPPORTED;

            if (!ProjectUtilities.IsDebuggingMode())
            {
                result = ASFQueryStatusResult.ENABLED;
            }
            else
            {
                //Debug mode option is not allowed when running in debug mode.
                result = ASFQueryStatusResult.HIDDEN;
            }
        }
    }
}
