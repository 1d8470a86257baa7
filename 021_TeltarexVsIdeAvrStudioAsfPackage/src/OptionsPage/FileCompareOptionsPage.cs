namespace Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage
{
    #region Using Directives
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;
    using Microsoft.VisualStudio.Shell;
    using Utils;
    using Asf.ActionBase.AppBuilder;
    using System.Runtime.InteropServices;
    using Teltarex.Studio.Services;
    using global::Asf.Service.Interface;
    #endregion

    /// <summary>
    /// File Compare configuration options page.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("6104BBB0-1BD1-4F50-95A5-DD48F8B99E38")]
    [ExcludeFromCoverage]
    public class FileCompareOptionsPage : DialogPage
    {

        /// <summary>
        /// DialogPage needs a public parameterless constructor so the shell can create the page.
        /// </summary>
        public FileCompareOptionsPage()
        {
        }

        #region Private Members
        /// <summary>
        /// The options control being used to get information from the user.
        /// </summary>
        private FileCompareOptionsControl _optionsControl;

        /// <summary>
        /// The default file compare command line arguments.
        /// </summary>
        private string _fileCompareCommandLineArgs = string.Format("{0} {1}", "%original", "%mine");
        #endregion

        /// <summary>
        /// Gets or sets the FileCompare application path.
        /// </summary>
        /// <value>
        /// The FileCompare application path.
        /// </value>
        [Category("File Compare")]
        [DisplayName("File Compare Application Path")]
        [Description("The absolute path of the executable that compares files.")]
        public string FileCompareApplicationPath { get; set; }

        /// <summary>
        /// Gets or sets the FileCompare application command line args.
        /// </summary>
        /// <value>
        /// The file compare application command line args.
        /// </value>
        [Category("File Compare")]
        [DisplayName("File Compare Application Command Line Args")]
        [Description("The command line arguments passed to the application.")]
        public string FileCompareCommandLineArgs
        {
            get
            {
                // Defaults to "%original %mine"; the two tags stand for the original file and the
                // project file.
                return _fileCompareCommandLineArgs;
            }
            set
            {
                _fileCompareCommandLineArgs = value;
            }
        }

        /// <summary>
        /// Loads the settings from storage.
        /// </summary>
        public override void LoadSettingsFromStorage()
        {
            // Pushes the loaded values to AppBuilderContext at once, so consumers see stored
            // settings without the page ever being opened.
            base.LoadSettingsFromStorage();
            UpdatePropertyValuesToAppBuilderContext();
        }

        /// <summary>
        /// Raises the <see cref="E:Apply"/> event.
        /// </summary>
        /// <param name="e">The <see cref="PageApplyEventArgs"/> instance containing the event data.</param>
        protected override void OnApply(PageApplyEventArgs e)
        {
            // If updating the context throws, the user is told and the apply is cancelled, with
            // the dialog kept on this page.
            try
            {
                UpdatePropertyValuesToAppBuilderContext();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.InvalidValuesSpecifiedForFileCompareOptions,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                return;
            }

            // Only reached after the context update succeeds, so nothing is persisted that the
            // context rejected.
            base.OnApply(e);
        }

        /// <summary>
        /// Gets the win32 window.
        /// </summary>
        /// <value>The window.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // A new control is built on every read, and _optionsControl keeps only the latest
                // one.
                _optionsControl = new FileCompareOptionsControl(this) { Location = new System.Drawing.Point(0, 0) };
                return _optionsControl;
            }
        }

        /// <summary>
        /// Updates the property values to application builder context.
        /// </summary>
        private void UpdatePropertyValuesToAppBuilderContext()
        {
            // These string keys are how other code reads the settings, so renaming them breaks
            // those readers.
            AppBuilderContext.SetPropertyValue("FileCompareAppPath", FileCompareApplicationPath);
            AppBuilderContext.SetPropertyValue("FileCompareAppCommandLine", FileCompareCommandLineArgs);
        }
    }
}
