/*
 * Combinable bit flags for the navigation moves a wizard page allows.
 */
using System;

namespace Teltarex.VsIde.AvrStudio.Project.AvrProjectWizards
{
    [Flags]
    public enum NavigationCode
    {
        /// <summary>
        /// None is its own bit, distinct from the zero value.
        /// </summary>
        None     = 0x0001,
        Cancel   = 0x0002,
        Previous = 0x0004,
        Next     = 0x0008,
        Finish   = 0x0010
    }
}
