/*
 * Provides the Visual Studio options page for the file-compare tool: the application path and its
 * command-line arguments. The page shows a WinForms FileCompareOptionsControl, which loads its
 * text boxes from the page's two properties when it is loaded. On Apply the page reads the boxes
 * back and stores the values in its own properties and in the shared FileComparerSettings. Only
 * then does it pass the event to the base class.
 */
using System;
using Teltarex.Acme.OptionsPage;
using Acme.Utils;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.VisualStudio.Shell;
using System.Windows.Forms;
using System.Drawing;

namespace Teltarex.Acme.OptionsPage
{
    using System.Runtime.InteropServices;

    [Guid("59E65188-EBEC-4DC9-A9C5-046E22E4BEA0")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class FileCompareOptionsPage : DialogPage
    {
        /// <summary>
        /// Replaced with a new control each time the Window property is read; OnApply reads from
        /// whichever instance was created last.
        /// </summary>
        private FileCompareOptionsControl _optionsControl;
        private string _fileCompareCommandLineArgs;
        private string _fileCompareApplicationPath;

        /// <summary>
        /// Gets or sets the file compare application path.
        /// </summary>
        [Category("File Compare")]
        [DisplayName("File Compare Application Path")]
        [Description("The absolute path of the executable that compares files.")]
        public string FileCompareApplicationPath
        {
            get
            {
                return this._fileCompareApplicationPath;
            }

            set
            {
                this._fileCompareApplicationPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the file compare command line arguments.
        /// </summary>
        [Category("File Compare")]
        [DisplayName("File Compare Application Command Line Args")]
        [Description("The command line arguments passed to the application.")]
        public string FileCompareCommandLineArgs
        {
            get
            {
                return this._fileCompareCommandLineArgs;
            }

            set
            {
                this._fileCompareCommandLineArgs = value;
            }
        }

        /// <summary>
        /// Called when [apply].
        /// </summary>
        /// <param name="e">The <see cref="PageApplyEventArgs"/> instance containing the event data.</param>
        protected override void OnApply(PageApplyEventArgs e)
        {
            // Only the Apply kind copies values; other kinds go straight to base.OnApply and leave
            // the properties and settings unchanged.
            if (e.ApplyBehavior == ApplyKind.Apply)
            {
                string appArgs = this._optionsControl.GetApplicationArgs();
                this.FileCompareCommandLineArgs = appArgs;
                // The same value goes to the page property and to FileComparerSettings, so both
                // hold the text the user entered.
                FileComparerSettings.FileCompareCommandLineArgs = appArgs;

                string path = this._optionsControl.GetApplicationPath();
                this.FileCompareApplicationPath = path;
                FileComparerSettings.FileCompareApplicationPath = path;
            }

            base.OnApply(e);
        }

        /// <summary>
        /// Gets the Win32 window handle to the child control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [SuppressMessage("Microsoft.MaintainabilityRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "API")]
        protected override IWin32Window Window
        {
            get
            {
                // The page passes itself in, so the control's Load handler can fill its boxes from
                // FileCompareApplicationPath and FileCompareCommandLineArgs.
                this._optionsControl = new FileCompareOptionsControl(this) { Location = new Point(0, 0) };
                return this._optionsControl;
            }
        }
    }
}
