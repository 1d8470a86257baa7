namespace Fdk.Common
{
    using System;

    [Flags()]
    public enum FDKQueryStatusResult
    {
        /// <summary>
        /// Distinct non-zero bits, so HasFlag and masks test each one. Supported but disabled is
        /// SUPPORTED alone; supported and enabled is SUPPORTED | ENABLED.
        /// </summary>
        SUPPORTED = 1,
        ENABLED = 2,
        NOTSUPPORTED = 4
    }
}
