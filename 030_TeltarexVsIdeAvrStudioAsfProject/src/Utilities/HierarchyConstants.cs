namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    /// <summary>
    /// Class that contains all hierarchy constants
    /// </summary>
    internal class HierarchyConstants
    {
        // http://msdn.microsoft.com/en-us/library/microsoft.visualstudio.shell.interop.__vsitemid.aspx
        /// <summary>
        /// VSITEMID as cast to UINT.
        /// </summary>
        public const uint VSITEMID_NIL = unchecked((uint)-1);

        /// <summary>
        /// VSITEMID as cast to UINT.
        /// </summary>
        public const uint VSITEMID_ROOT = unchecked((uint)-2);

        /// <summary>
        /// VSITEMID as cast to UINT.
        /// </summary>
        public const uint VSITEMID_SELECTION = unchecked((uint)-3);
    }
}
