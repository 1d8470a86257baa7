namespace Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Utils.Windows;
    using Microsoft.VisualStudio.Shell;
    using System.Windows.Forms;
    using global::Asf.Service.Interface;
    using Teltarex.Studio.Framework;
    using Microsoft.VisualStudio.VSHelp;

    /// <summary>
    /// File Compare configuration options page.
    /// </summary>
    [ExcludeFromCoverage]
    public partial class FileCompareOptionsControl : UserControl
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FileCompareOptionsControl"/> class.
        /// </summary>
        /// <param name="optionsPage"></param>
        public FileCompareOptionsControl([SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "This has not negative meaning in this case.")] FileCompareOptionsPage optionsPage)
        {
            // Assigned before InitializeComponent because the designer code sets the default text,
            // and that fires TextChanged handlers which write to this page.
            FileCompareOptionsPage = optionsPage;

            // The relief scope covers only control creation.
            using (new MemoryPressureReliever())
            {
                this.InitializeComponent();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the file compare options page.
        /// </summary>
        public FileCompareOptionsPage FileCompareOptionsPage { get; private set; }
        #endregion

        #region Event handlers

        /// <summary>
        /// Handles the TextChanged event of the textBoxApplicationPath control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void textBoxApplicationPath_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke is pushed to the page, so Cancel on the options dialog does not undo
            // edits already written to the page properties.
            this.FileCompareOptionsPage.FileCompareApplicationPath = textBoxApplicationPath.Text;
        }

        /// <summary>
        /// Handles the TextChanged event of the textBoxCommandLineArgs control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void textBoxCommandLineArgs_TextChanged(object sender, EventArgs e)
        {
            // The designer default "%original %mine" reaches the page through this handler during
            // InitializeComponent, before Load fills the box from the page.
            this.FileCompareOptionsPage.FileCompareCommandLineArgs = textBoxCommandLineArgs.Text;
        }

        /// <summary>
        /// Handles the Click event of the buttonBrowseFile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void buttonBrowseFile_Click(object sender, EventArgs e)
        {
            // Picking a file sets the textbox, and its TextChanged handler then writes the path to
            // the page; a cancelled dialog leaves it unchanged.
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "File Compare Application (*.exe)|*.exe|All Files (*.*)|*.*";
                if (openFileDialog.ShowModal() == DialogResult.OK)
                {
                    textBoxApplicationPath.Text = openFileDialog.FileName;
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Handles the HelpRequested event of the FileCompareOptionsControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="hlpevent">The <see cref="System.Windows.Forms.HelpEventArgs"/> instance containing the event data.</param>
        private void FileCompareOptionsControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ((Microsoft.VisualStudio.VSHelp.Help) Package.GetGlobalService(typeof(SVsHelp))).DisplayTopicFromF1Keyword("VS.ToolsOptionsPages.AVR_Software_Framework.File_Compare");
        }
        /// <summary>
        /// Handles the Load event of the FileCompareOptionsControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void FileCompareOptionsControl_Load(object sender, EventArgs e)
        {
            // Load copies the page values over the designer defaults, so stored settings win; a
            // null stored path clears the box.
            if (FileCompareOptionsPage != null)
            {
                // Setting Text raises TextChanged, which writes the same value back to the page.
                textBoxApplicationPath.Text = FileCompareOptionsPage.FileCompareApplicationPath;
                textBoxCommandLineArgs.Text = FileCompareOptionsPage.FileCompareCommandLineArgs;
            }
        }

        #endregion
    }
}
