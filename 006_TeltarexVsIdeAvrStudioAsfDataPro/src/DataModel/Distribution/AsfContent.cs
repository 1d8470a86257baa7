/*
 * Holds one ASF content item: its type, a settable path, and the sequence of versions passed in,
 * which is stored as the same reference rather than copied.
 */
using System.Collections.Generic;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
    public class AsfContent
    {
        public AsfContentType Type { get; private set; }

        public string Path { get; set; }

        public IEnumerable<AsfContentVersion> Versions { get; private set; }

        public AsfContent(AsfContentType type, string path, IEnumerable<AsfContentVersion> contentVersions)
        {
            Type = type;
            Path = path;
            Versions = contentVersions;
        }
    }
}
