namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase;

    /// <summary>
    /// Class that holds information related to project framework config
    /// </summary>
    public class ProjectFrameworkConfig
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFrameworkConfig"/> class.
        /// </summary>
        public ProjectFrameworkConfig()
        {
            // Selected options and imported files use case-insensitive keys, so project paths
            // differing only in case refer to the same entry.
            this.SelectedOptions = new Dictionary<string, ModuleActionItem>(StringComparer.InvariantCultureIgnoreCase);
            this.ImportedFiles = new Dictionary<string, ProjectFrameworkConfigImportedFileInfo>(StringComparer.InvariantCultureIgnoreCase);
            // Configuration and extension maps use the default comparer and are case-sensitive,
            // unlike the two maps above.
            this.ConfigurationInfo = new Dictionary<string, ConfigurationOption>();
            this.ExtensionsUsed = new Dictionary<string, ProjectFrameworkConfigExtensionInfo>();
        }

        /// <summary>
        /// Gets or sets the project info.
        /// </summary>
        public ProjectInfo ProjectInfo { get; set; }

        /// <summary>
        /// Gets or sets the board info.
        /// </summary>
        public ProjectInfo BoardInfo { get; set; }

        /// <summary>
        /// Gets or sets the selected options.
        /// </summary>        
        public IDictionary<string, ModuleActionItem> SelectedOptions { get; set; }

        /// <summary>
        /// Gets or sets the imported files.
        /// </summary>
        public IDictionary<string, ProjectFrameworkConfigImportedFileInfo> ImportedFiles { get; set; }

        /// <summary>
        /// Gets or sets the configuration info.
        /// </summary>        
        public IDictionary<string, ConfigurationOption> ConfigurationInfo { get; set; }

        /// <summary>
        /// Gets or sets the help file URL (i.e. a path to the help file contents that can be used by Help in VS.  We use this to get URLs for software frameworks that have modules from compile external repository - the rest of the software frameworks we will use the HelpFilePath)
        /// </summary>
        public string HelpFileUrl { get; set; }

        /// <summary>
        /// Gets or sets the help file path.
        /// </summary>
        public string HelpFilePath { get; set; }

        /// <summary>
        /// Gets or sets the extensions used.
        /// </summary>
        public IDictionary<string, ProjectFrameworkConfigExtensionInfo> ExtensionsUsed { get; set; }
    }

    /// <summary>
    /// Stores information about an extension.
    /// </summary>
    public class ProjectFrameworkConfigExtensionInfo
    {
        /// <summary>
        /// Gets or sets the uuidref.
        /// </summary>
        public string Uuidref { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the eid.
        /// </summary>
        public string Eid { get; set; }
    }
}
