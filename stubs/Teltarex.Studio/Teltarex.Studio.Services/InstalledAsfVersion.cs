// Stand-in for the IDE (Teltarex Studio host): an installed framework version; sorts by its version number.
using System;

namespace Teltarex.Studio.Services
{
    public class InstalledAsfVersion : AsfVersion, IComparable
    {
        public string CommitTag { get; set; }

        public string HelpUrl { get; set; }

        public int CompareTo(object obj)
        {
            var other = obj as AsfVersion;
            if (other == null)
            {
                return 1;
            }
            Version mine, theirs;
            if (Version.TryParse(VersionText, out mine) && Version.TryParse(other.VersionText, out theirs))
            {
                return mine.CompareTo(theirs);
            }
            return string.Compare(VersionText, other.VersionText, StringComparison.OrdinalIgnoreCase);
        }
    }
}
