namespace Fdk.Common
{
    using System;

    [Flags()]
    public enum FDKQueryStatusResult
    {
        /// <summary>
        /// Zero means no flags are set, so HasFlag(SUPPORTED) is always true.
        /// </summary>
        SUPPORTED = 0,
        ENABLED = 1,
        NOTSUPPORTED = 2
    }
}
