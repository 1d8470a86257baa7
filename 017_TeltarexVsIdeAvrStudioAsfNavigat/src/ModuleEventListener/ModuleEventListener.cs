/*
 * Translates IDE notifications into two events for the explorer. Solution changes (project added,
 * removed, renamed, solution closed) and ASF wizard notifications become ModuleEventArgs raised
 * through AsfExplorerRefreshRequired. Build begin/done and debugger run/design mode changes become
 * BuildDebugEventArgs on BuildDebugStatusChanged. Each raiser first checks for subscribers and
 * returns early otherwise, so no arguments are built when nobody listens. The constructor sets up
 * the build and debugger subscription and also attaches to the wizard listener singleton, so every
 * new instance adds one more wizard handler.
 */
using System;
using EnvDTE;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleEventListener
{
    using Project = EnvDTE.Project;
    public partial class ModuleEventListener
    {
        private BuildEvents _buildEvents = null;
        private DebuggerEvents _dbgEvents = null;

        private SolutionEvents _solutionEvents = null;

        public ModuleEventListener()
        {
            InitializeDebugAndBuildSubscription();
            AsfWizardEventListener.Instance.AsfWizardEventOccurred += Instance_AsfWizardEventOccurred;
        }

        /// <summary>
        /// Maps the wizard context onto a ModuleEventType; unlike FireModuleEvent, it passes the
        /// wizard's project as the sender rather than this listener.
        /// </summary>
        private void Instance_AsfWizardEventOccurred(
            object sender, 
            ProjectManagement.Utilities.ASfWizardEventArgs e)
        {
            if (AsfExplorerRefreshRequired == null)
            {
                return;
            }
            // ProjectName falls back to an empty string when the wizard reports no project.
            var moduleArgs = new ModuleEventArgs {Project = e.Project,
            ProjectName = e.Project != null ? e.Project.ProjectName : ""};
            switch (e.AsfWizardEventContext)
            {
                case AsfWizardEventContext.ExampleProjectEvent:
                    moduleArgs.EventType = ModuleEventType.ExampleProjectCreated;
                    break;
                case AsfWizardEventContext.ModuleAddedOrRemovedEvent:
                    moduleArgs.EventType = ModuleEventType.ModulesAddedOrRemoved;
                    break;
                case AsfWizardEventContext.ModuleAddedOrRemovedViaService:
                    moduleArgs.EventType = ModuleEventType.ModulesAddedOrRemovedViaService;
                    break;
                case AsfWizardEventContext.BoardModulesAddedEvent:
                    moduleArgs.EventType = ModuleEventType.BoardModulesAdded;
                    break;
                case AsfWizardEventContext.CustomOptionModifiedEvent:
                    moduleArgs.EventType = ModuleEventType.CustomOptionChanged;
                    break;
                // An unmapped context leaves EventType at the enum's zero value, but the event is
                // still raised.
                default:
                    break;
            }
            AsfExplorerRefreshRequired(e.Project, moduleArgs);
        }

        private void SolutionEventsAfterClosing()
        {
            // Solution closing carries no project, so Project and ProjectName both stay null in
            // the raised arguments.
            FireModuleEvent(null, ModuleEventType.SolutionClosed);
        }

        /// <summary>
        /// The old name is not forwarded; subscribers only see the new name through proj.Name.
        /// </summary>
        private void SolutionEventsProjectRenamed(EnvDTE.Project project, string oldname)
        {
            FireModuleEvent(project, ModuleEventType.ProjectRenamed);
        }

        private void SolutionEventsProjectRemoved(EnvDTE.Project project)
        {
            FireModuleEvent(project, ModuleEventType.ProjectDeleted);
        }

        private void SolutionEventsProjectAdded(EnvDTE.Project project)
        {
            FireModuleEvent(project, ModuleEventType.ProjectAdded);
        }

        /// <summary>
        /// Entering run mode counts as debug start and returning to design mode as debug stop; the
        /// reason argument is ignored.
        /// </summary>
        void _dbgEvents_OnEnterRunMode(dbgEventReason reason)
        {
            FireBuildDebugEvent(BuildDebugEventType.StartDebug);
        }

        void _dbgEvents_OnEnterDesignMode(dbgEventReason reason)
        {
            FireBuildDebugEvent(BuildDebugEventType.StopDebug);
        }

        void _buildEvents_OnBuildBegin(vsBuildScope Scope, vsBuildAction Action)
        {
            FireBuildDebugEvent(BuildDebugEventType.BuildBegin);
        }

        void _buildEvents_OnBuildDone(vsBuildScope Scope, vsBuildAction Action)
        {
            FireBuildDebugEvent(BuildDebugEventType.BuildDone);
        }

        private void FireModuleEvent(EnvDTE.Project proj, ModuleEventType moduleEventType)
        {
            if (AsfExplorerRefreshRequired == null)
            {
                return;
            }
            var args = new ModuleEventArgs();
            args.EventType = moduleEventType;
            args.Project = null;
            if (proj != null)
            {
                // The ASF wrapper is built from the AvrProjectNode taken from the automation
                // object's Object property, while the name comes from the automation project
                // itself.
                var avrProj = proj.Object as AvrProjectNode;
                args.Project = new AsfProject(avrProj);
                args.ProjectName = proj.Name;
            }
            AsfExplorerRefreshRequired(this, args);
        }

        private void FireBuildDebugEvent(BuildDebugEventType eventType)
        {
            if (BuildDebugStatusChanged == null)
            {
                return;
            }
            var args = new BuildDebugEventArgs();
            args.EventType = eventType;
            BuildDebugStatusChanged(this, args);
        }

        public event EventHandler<ModuleEventArgs> AsfExplorerRefreshRequired;
        public event EventHandler<BuildDebugEventArgs> BuildDebugStatusChanged;
    }
}
