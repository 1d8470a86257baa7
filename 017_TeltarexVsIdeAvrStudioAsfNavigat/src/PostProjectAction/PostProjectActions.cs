/*
 * Base for post-project actions. It captures the project, its ASF version and its device name at
 * construction, and offers ExecuteActions so subclasses can run a batch of module action infos
 * against the project.
 */
using System;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.PostProjectAction
{
    using Project = EnvDTE.Project;
    public abstract class PostProjectActions
    {
        protected readonly EnvDTE.Project Project;
        protected readonly string AsfVersion;
        protected readonly string AsfContentId;
        protected readonly string DeviceName;
        protected PostProjectActionState PostProjectActionState;

        private AsfDistribution _asfDistribution;
        protected AsfDistribution AsfDistribution
        {
            // Fetched from the project on first access and cached, using the ASF version read in
            // the constructor.
            get { return _asfDistribution ?? (_asfDistribution = Project.GetAsfDistribution(AsfVersion, AsfContentId)); }
        }

        protected PostProjectActions(EnvDTE.Project project, 
            PostProjectActionState postProjectActionState)
        {
            Project = project;
            PostProjectActionState = postProjectActionState;
            AsfVersion = Project.GetAsfVersion();
            AsfContentId = DataProvider.Globals.GlobalNames.AsfContentId;
            DeviceName = Project.GetDeviceName();
        }

        public abstract void Execute();

        protected void ExecuteActions(IEnumerable<IModuleActionInfo> actions)
        {
            // One try covers the whole loop, so the first failing executor stops the remaining
            // ones; the error is logged and not rethrown.
            try
            {
                foreach (var info in actions)
                {
                    info.ActionExecutor.Execute(Project);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's text is appended right after the message with no
                // separator; a null inner exception adds nothing.
                string message = ex.Message + ex.InnerException;
                Logger.LogMessage(MessageCategory.Error, message);
            }
        }
    }
}
