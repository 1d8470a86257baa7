/*
 * Runs the follow-up actions for a project after the studio upgrades it. AsfAtProjectListnerImpl
 * is exported through MEF as an ATProjectListener and forwards each upgrade event to the
 * StudioEvents singleton. That singleton turns the upgraded project handle into an EnvDTE project
 * and hands it to a PostProjectActionManager. Any failure is logged instead of being thrown back
 * to the caller.
 */
using System;
using System.ComponentModel.Composition;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.PostProjectAction;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;

namespace Teltarex.VsIde.AvrStudio.AsfPackage.StudioEvents
{
    public class  StudioEvents
    {
        public static StudioEvents Instance
        {
            get
            {
                lock (LockObject)
                {
                    // The instance is created lazily under the lock, so concurrent first calls
                    // share one object; the status service is read only at that first creation.
                    return _instance ?? (_instance = new StudioEvents(ATServiceProvider.StatusService));
                }
            }
        }

        private readonly IStatusReportService _statusReportService;
        private static readonly object LockObject = new object();
        private static StudioEvents _instance = null;

        #region constructor

	    private StudioEvents(IStatusReportService statusReportService)
	    {
	        _statusReportService = statusReportService;
	    }

        #endregion

        #region public api

        public void StudioEventsService_OnAfterProjectUpgrade(Teltarex.Studio.Services.ProjectUpgradeEventArgs args)
        {
            try
            {
                var project = args.Project;
                if (project != null)
                {
                    var dteProject = GetDteProject(project);
                    // The manager keeps this same context object, so flags set on it after
                    // construction are still seen by the manager.
                    var context = new PostProjectActionState();
                    var postProjectActionManager = new PostProjectActionManager(dteProject, context);

                    // The device-update flag must be stored in the context before Execute runs.
                    context.IsUpdatingArmSam4LDeviceRequired = postProjectActionManager.IsUpdatingArmSam4LDeviceRequired();

                    if (postProjectActionManager.HasActions)
                    {
                        postProjectActionManager.Execute();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception from the conversion or the actions is caught and logged as an
                // error here, so the upgrade event never fails because of these actions.
                Logger.LogMessage(MessageCategory.Error, string.Format("Post project creation actions failed {0}", ex));
            }
        }

        #endregion

        #region helper function

        private EnvDTE.Project GetDteProject(IProjectHandle projectHandle)
        {
            return new AsfProject(projectHandle as AvrProjectNode).GetEnvDteProject();
        }
        #endregion
    }

    //The below attribute is required to export this instance as part of AS IDE
    [Export(typeof(ATProjectListener))]
    public class AsfAtProjectListnerImpl : ATProjectListener
    {
        //need to overwrite this method because that we need to hook on to ATStudio specific events
        public override void OnAfterProjectUpgrade(Teltarex.Studio.Services.ProjectUpgradeEventArgs args)
        {
            Teltarex.VsIde.AvrStudio.AsfPackage.StudioEvents.StudioEvents.Instance.StudioEventsService_OnAfterProjectUpgrade(args);
        }
    }

}
