// Stand-in for the IDE (Teltarex Studio host): the version selector a project's property page hosts.
using System;
using Microsoft.VisualStudio.Shell.Interop;

namespace Teltarex.Studio.Services
{
    public interface IAsfVersionInfoSelectorControl
    {
        event EventHandler<EventArgs> VersionChanged;

        void Load(IVsProject project);

        void Save(IVsProject project);

        void SelectVersionInProject(IVsProject project);
    }
}
