// Stand-in for the IDE (Teltarex Studio host): which project the host has just upgraded.
using System;

namespace Teltarex.Studio.Services
{
    public class ProjectUpgradeEventArgs : EventArgs
    {
        public ProjectUpgradeEventArgs(IProjectHandle project)
        {
            Project = project;
        }

        public IProjectHandle Project { get; private set; }
    }
}
