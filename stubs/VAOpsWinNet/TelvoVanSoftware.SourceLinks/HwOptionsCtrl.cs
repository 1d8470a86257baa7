// Stand-in for the IDE (Teltarex Studio host): the source-links options control with its list of links.
using System.Windows.Forms;

namespace TelvoVanSoftware.SourceLinks
{
    public class HwOptionsCtrl : UserControl
    {
        public HwOptionsCtrl()
        {
            Controls.Add(LinksView);
        }

        public HwListView LinksView { get; } = new HwListView();

        public ListViewItem GetSelectedOption()
        {
            return LinksView.SelectedItems.Count > 0 ? LinksView.SelectedItems[0] : null;
        }
    }
}
