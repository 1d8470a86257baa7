/*
 * Builds the ids and captions that the ASF XML generators share for one project. The constructor
 * reads the project's NewGuid once and puts that suffix after "pid", "bid" and "mid", so the three
 * ids share it. FdkManifestInfo is captured at construction. Device,
 * SelectedProjectFrameworkConfig and ProjectHasApplicationModule read the project again on every
 * access.
 */
using System;
using System.Globalization;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Fdk.Common;
using Fdk.Common.FdkManifest;

namespace Fdk.MetaGenerator.AsfXmlGenerators
{
    /// <summary>
    /// Holds the state data for AsfXmlGenerator types objects
    /// </summary>
    public class AsfXmlGeneratorState
    {
        public AsfXmlGeneratorState(IEnvDteProject project)
        {
            Project = project;

            var uuidSuffix = "."+Project.NewGuid;

            ProjectId = "pid" + uuidSuffix; // used in AsfXmlProject
            BoardId = "bid" + uuidSuffix;// used in AsfXmlModule
            var moduleName = project.Name.Replace(" ", "");
            // Only spaces are removed before invariant lowercasing, so a project named "My App"
            // gives "mid.<suffix>.application.myapp".
            ModuleId = "mid" + uuidSuffix + ".application." + moduleName.ToLower(CultureInfo.InvariantCulture); // used in AsfXmlModule
            ProjectCaption = project.Name;
            FdkManifestInfo = Project.FdkManifestInfo;
        }

        public IEnvDteProject Project { get; private set; }

        public string BoardId { get; private set; }

        public string ModuleId { get; private set; }

        public string ProjectId { get; private set; }

        public string ProjectCaption { get; private set; }

        public FdkManifestInfo FdkManifestInfo { get; private set; }

        /// <summary>
        /// The value is lowercased on every read, so the project caption and device value built
        /// from it are lowercase.
        /// </summary>
        public string Device
        {
            get
            {
                return Project.Device.ToLower();
            }
        }

        public ProjectFrameworkConfig SelectedProjectFrameworkConfig
        {
            get
            {
                return Project.ProjectFrameworkConfig;
            }
        }

        public bool ProjectHasApplicationModule
        {
            get { return Project.HasApplicationModule; }
        }
    }
}
