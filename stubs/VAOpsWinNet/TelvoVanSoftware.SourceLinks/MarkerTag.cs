// Stand-in for the IDE (Teltarex Studio host): the editor tag of a link marker.
using Microsoft.VisualStudio.Text.Tagging;

namespace TelvoVanSoftware.SourceLinks
{
    public class MarkerTag : ITag
    {
        private readonly MarkerContext context;

        public MarkerTag(MarkerContext context)
        {
            this.context = context;
        }

        public MarkerContext Context()
        {
            return context;
        }
    }
}
