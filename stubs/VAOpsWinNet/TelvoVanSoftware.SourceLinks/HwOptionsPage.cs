// Stand-in for the IDE (Teltarex Studio host): the source-links options page.
using System.Windows.Forms;
using VAOpsWinNet;

namespace TelvoVanSoftware.SourceLinks
{
    public class HwOptionsPage : VaOpsPageBase
    {
        public Control Content { get; set; }
    }
}
