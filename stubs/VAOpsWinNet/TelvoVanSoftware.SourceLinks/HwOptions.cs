// Stand-in for the IDE (Teltarex Studio host): the source-links options: the links and how they open.
using System.Collections.Generic;
using System.Linq;

namespace TelvoVanSoftware.SourceLinks
{
    public class HwOptions
    {
        private readonly List<HwLinkOptions> links = new List<HwLinkOptions>();

        /// <summary>Fresh options as the automated tests start with them.</summary>
        public static HwOptions ASTEnabledDefaultOptions => new HwOptions();

        public List<HwLinkOptions> AllLinksCopy => new List<HwLinkOptions>(links);

        public List<HwLinkOptions> ValidLinksCopy => links.Where(l => l != null && !string.IsNullOrEmpty(l.Name)).ToList();

        public bool EnableInPlainText { get; set; }

        public HwMouseAction MouseAction { get; set; }
    }
}
