/*
 * Event data naming the target ASF version and the project, set once in the constructor, for
 * upgrade-trigger and upgrade-finished notifications.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version
{
    using System;
    using AsfVersion = Studio.Services.AsfVersion;

    public class UpgradeTriggeredEventArgs : EventArgs
    {
        public UpgradeTriggeredEventArgs(AsfVersion version, string projectName)
        {
            this.Version = version;
            this.ProjectName = projectName;
        }

        public AsfVersion Version { get; private set; }

        public string ProjectName { get; private set; }
    }
}
