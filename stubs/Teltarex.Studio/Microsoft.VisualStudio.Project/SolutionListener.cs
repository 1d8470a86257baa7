// Stand-in for the IDE (Teltarex Studio host): MPF base of a listener to the solution's events.
using System;
using Microsoft.VisualStudio.Shell.Interop;

namespace Microsoft.VisualStudio.Project
{
    public abstract class SolutionListener : IVsSolutionEvents, IDisposable
    {
        private uint _cookie;

        protected SolutionListener(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
            Solution = serviceProvider?.GetService(typeof(SVsSolution)) as IVsSolution;
        }

        protected IServiceProvider ServiceProvider { get; private set; }

        protected IVsSolution Solution { get; private set; }

        /// <summary>Starts listening (when the host hands out a solution).</summary>
        public void Init()
        {
            if (Solution != null && _cookie == 0)
            {
                Solution.AdviseSolutionEvents(this, out _cookie);
            }
        }

        public void Dispose()
        {
            if (Solution != null && _cookie != 0)
            {
                Solution.UnadviseSolutionEvents(_cookie);
                _cookie = 0;
            }
        }

        public virtual int OnAfterOpenProject(IVsHierarchy hierarchy, int added) { return VSConstants.S_OK; }

        public virtual int OnQueryCloseProject(IVsHierarchy hierarchy, int removing, ref int cancel) { return VSConstants.S_OK; }

        public virtual int OnBeforeCloseProject(IVsHierarchy hierarchy, int removed) { return VSConstants.S_OK; }

        public virtual int OnAfterLoadProject(IVsHierarchy stubHierarchy, IVsHierarchy realHierarchy) { return VSConstants.S_OK; }

        public virtual int OnQueryUnloadProject(IVsHierarchy realHierarchy, ref int cancel) { return VSConstants.S_OK; }

        public virtual int OnBeforeUnloadProject(IVsHierarchy realHierarchy, IVsHierarchy stubHierarchy) { return VSConstants.S_OK; }

        public virtual int OnAfterOpenSolution(object pUnkReserved, int fNewSolution) { return VSConstants.S_OK; }

        public virtual int OnQueryCloseSolution(object pUnkReserved, ref int cancel) { return VSConstants.S_OK; }

        public virtual int OnBeforeCloseSolution(object pUnkReserved) { return VSConstants.S_OK; }

        public virtual int OnAfterCloseSolution(object pUnkReserved) { return VSConstants.S_OK; }
    }
}
