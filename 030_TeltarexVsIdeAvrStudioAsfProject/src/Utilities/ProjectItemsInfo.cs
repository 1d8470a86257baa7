namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    using System.Collections.Generic;

    /// <summary>
    /// Denotes the project items information.
    /// </summary>
    public class ProjectItemsInfo
    {
        /// <summary>
        /// Gets or sets the projectItems
        /// </summary>
        public Dictionary<string, bool> ProjectItems { get; set; }

        /// <summary>
        /// Gets or sets the LinkFiles
        /// </summary>
        public Dictionary<string, string> LinkFiles { get; set; }
    }
}
