using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleEventListener
{
    public partial class ModuleEventListener
    {
        /// <summary>
        /// Keeps the IDE's build, debugger and solution event objects in the fields (the IDE drops
        /// handlers of collected event objects) and attaches the handlers to them.
        /// </summary>
        private void InitializeDebugAndBuildSubscription()
        {
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (dte == null)
            {
                return;
            }

            _buildEvents = dte.Events.BuildEvents;
            _buildEvents.OnBuildBegin += _buildEvents_OnBuildBegin;
            _buildEvents.OnBuildDone += _buildEvents_OnBuildDone;

            _dbgEvents = dte.Events.DebuggerEvents;
            _dbgEvents.OnEnterRunMode += _dbgEvents_OnEnterRunMode;
            _dbgEvents.OnEnterDesignMode += _dbgEvents_OnEnterDesignMode;

            _solutionEvents = dte.Events.SolutionEvents;
            _solutionEvents.ProjectAdded += SolutionEventsProjectAdded;
            _solutionEvents.ProjectRemoved += SolutionEventsProjectRemoved;
            _solutionEvents.ProjectRenamed += SolutionEventsProjectRenamed;
            _solutionEvents.AfterClosing += SolutionEventsAfterClosing;
        }
    }
}
