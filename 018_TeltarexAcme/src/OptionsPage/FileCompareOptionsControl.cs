using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace Teltarex.Acme.OptionsPage
{
    public partial class FileCompareOptionsControl : UserControl
    {
        /// <summary>
        /// The page is stored first because the Load handler reads its saved values into the text
        /// boxes.
        /// </summary>
        public FileCompareOptionsControl(FileCompareOptionsPage optionsPage)
        {
            this.FileCompareOptionsPage = optionsPage;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the file compare options page.
        /// </summary>
        /// <value>
        /// The file compare options page.
        /// </value>
        public FileCompareOptionsPage FileCompareOptionsPage { get; private set; }

        /// <summary>
        /// Listener for browse button.
        /// Shows popup dialog that allows selecting the file comparer executable.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void buttonBrowseFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog f = new OpenFileDialog())
            {
                f.Filter = "File Compare Application (*.exe)|*.exe|All Files (*.*)|*.*";
                // Cancelling the dialog leaves the current path untouched.
                if (f.ShowDialog() == DialogResult.OK)
                {
                    this.textBoxApplicationPath.Text = f.FileName;
                }
            }
        }

        /// <summary>
        /// Returns application path for file compare tool.
        /// </summary>
        /// <returns>Application path of the app to be used to compare the files.</returns>
        public string GetApplicationPath()
        {
            // Returns the text exactly as typed, possibly empty; the path is not checked to exist.
            return this.textBoxApplicationPath.Text;
        }

        /// <summary>
        /// Returns application arguments of the app to be used to compare the files.
        /// </summary>
        /// <returns>Application arguments.</returns>
        public string GetApplicationArgs()
        {
            return this.textBoxCommandLineArgs.Text;
        }

        [SuppressMessage("Microsoft.MaintainabilityRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Accessed only locally.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1405:DebugAssertMustProvideMessageText", Justification = "no specific reason for message text")]
        private void FileCompareOptionsControl_Load(object sender, EventArgs e)
        {
            // Without a page the boxes keep their designer defaults: an empty path and "%original
            // %mine".
            if (this.FileCompareOptionsPage != null)
            {
                this.textBoxApplicationPath.Text = this.FileCompareOptionsPage.FileCompareApplicationPath;
                this.textBoxCommandLineArgs.Text = this.FileCompareOptionsPage.FileCompareCommandLineArgs;
            }
        }
    }
}
