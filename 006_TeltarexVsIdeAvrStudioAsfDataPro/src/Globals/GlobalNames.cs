namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals
{
    /// <summary>
    /// Content ids of the frameworks the IDE knows by name.
    /// </summary>
    public static class GlobalNames
    {
        /// <summary>
        /// The content id of the Teltarex Software Framework (asf-manifest id and extension uuid).
        /// </summary>
        public const string AsfContentId = "Teltarex.ASF";

        /// <summary>
        /// The content id of the QTouch library extension.
        /// </summary>
        public const string QTouchContentId = "Teltarex.QTouch";
    }
}
