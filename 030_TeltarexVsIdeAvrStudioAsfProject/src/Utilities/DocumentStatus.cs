using System;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    /// <summary>
    /// Enum to track the status of the document
    /// </summary>
    public enum DocumentStatus
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Document is dirty
        /// </summary>
        Dirty,

        /// <summary>
        /// Document is not dirty
        /// </summary>
        NotDirty,

        /// <summary>
        /// Project is saved
        /// </summary>
        Saved,

        /// <summary>
        /// Project is reloaded
        /// </summary>
        Reloaded
    }
}
