// Stand-in for the IDE (Teltarex Studio host): the text box of its option pages.
using System.Windows.Forms;

namespace Teltarex.AtZipEditor
{
    public class EditorTextBox : TextBox
    {
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;

        /// <summary>When set, mouse clicks do not reach the text box.</summary>
        public bool FilterMouseClickMessages { get; set; }

        protected override void WndProc(ref Message m)
        {
            if (FilterMouseClickMessages && (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN))
                return;
            base.WndProc(ref m);
        }
    }
}
