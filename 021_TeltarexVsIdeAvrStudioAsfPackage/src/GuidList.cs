using System;

namespace Teltarex.VsIde.AvrStudio.AsfPackage
{
    /// <summary>
    /// Uniquely identifies the current package which is managing the ASF menu options
    /// </summary>
    static class GuidList
    {
        /// <summary>
        /// Identifies the ASF package
        /// </summary>
        public const string guidAsfPkgString = "519cc26f-02f6-4ace-8bf7-30c1cdea1f02";

        /// <summary>
        /// Unique GUID associated with the Asf Command Set.
        /// </summary>
        public const string guidAsfCmdSetString = "b81cf590-d3ef-4320-9d4d-cd3d4ca07bef";

        /// <summary>
        /// GUID for the ASF command set
        /// </summary>
        public static readonly Guid guidAsfCmdSet = new Guid(guidAsfCmdSetString);
    };
}
