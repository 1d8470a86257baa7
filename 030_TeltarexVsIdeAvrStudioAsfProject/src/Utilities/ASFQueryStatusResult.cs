using System;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    /// <summary>
    /// Bitmask of options for the result of a call to QueryStatus callback.
    /// </summary>
    [Flags]
    public enum ASFQueryStatusResult
    {
        /// <summary>
        /// the browser IAsfService supports the action (see IAsfContainerService.IsActionSupported)
        /// </summary>
        SUPPORTED = 1,

        /// <summary>
        /// the browser IAsfService action is enabled
        /// </summary>
        ENABLED = 2,

        /// <summary>
        ///  the browser IAsfService does not support the action
        /// </summary>
        NOTSUPPORTED = 4,

        /// <summary>
        /// the command is not shown
        /// </summary>
        HIDDEN = 8
    }
}
