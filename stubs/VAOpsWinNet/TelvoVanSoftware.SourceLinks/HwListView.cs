// Stand-in for the IDE (Teltarex Studio host): the list view of links; each item's Tag is its HwLinkOptions.
using System.Windows.Forms;

namespace TelvoVanSoftware.SourceLinks
{
    public class HwListView : ListView
    {
    }
}
