/*
 * Lets the user edit the Doxygen path. The text box is filled from the page's property when the
 * control loads, and the browse button can replace it with a chosen file. GetApplicationPath
 * returns the text exactly as typed for the page to store.
 */
using System;
using System.Windows.Forms;

namespace Teltarex.Acme.OptionsPage
{
    public partial class DoxygenOptionsControl : UserControl
    {
        public DoxygenOptionsControl(DoxygenOptionPage optionsPage)
        {
            DoxygenOptionPage = optionsPage;
            InitializeComponent();
        }

        public DoxygenOptionPage DoxygenOptionPage { get; private set; }

        private void DoxygenOptionsControl_Load(object sender, EventArgs e)
        {
            // Without a page, the box keeps its empty designer text.
            if (DoxygenOptionPage != null)
            {
                textBoxApplicationPath.Text = DoxygenOptionPage.DoxygenApplicationPath;
            }
        }

        private void buttonBrowseFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // Executables are offered first, with all files as the second choice.
                openFileDialog.Filter = "File Compare Application (*.exe)|*.exe|All Files (*.*)|*.*";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    textBoxApplicationPath.Text = openFileDialog.FileName;
                }
            }
        }

        public string GetApplicationPath()
        {
            return textBoxApplicationPath.Text;
        }
    }
}
