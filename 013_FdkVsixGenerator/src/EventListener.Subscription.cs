/*
 * Attaches this listener's handlers to the DTE build, solution and debugger events. The event
 * objects are kept in fields so they stay referenced for as long as the handlers need to fire.
 */
namespace Fdk.VsixGenerator
{
    using EnvDTE;
    using Microsoft.VisualStudio.Shell;

    /// <summary>
    ///     Hooks the listener's handlers to the shell's build, solution and debugger events.
    /// </summary>
    public partial class EventListener
    {
        private void InitializeEventSubscription()
        {
            // Without a DTE service nothing is subscribed, and the handlers never run.
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (dte == null)
            {
                return;
            }

            _buildEvents = dte.Events.BuildEvents;
            _buildEvents.OnBuildBegin += BuildEventsOnBuildBegin;

            _solutionEvents = dte.Events.SolutionEvents;
            _solutionEvents.Opened += SolutionEventsOpened;
            _solutionEvents.AfterClosing += SolutionEventsAfterClosing;
            _solutionEvents.ProjectRemoved += SolutionEventsProjectRemoved;

            _debuggerEvents = dte.Events.DebuggerEvents;
            _debuggerEvents.OnEnterRunMode += DebuggerEventsOnEnterRunMode;
        }
    }
}
