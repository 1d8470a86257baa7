/*
 * Holds one process-wide Doxygen application path in a static property.
 */
using Microsoft.Win32;

namespace Acme.Utils
{
    public class DoxygenSettings
    {
        public static string DoxygenApplicationPath { get; set; }

    }
}
