namespace Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage
{
    using global::Asf.Service.Interface;
    using Microsoft.VisualStudio.Shell;
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Control options page.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("8FDE6023-A1C5-4470-8E9B-32B7754F02CA")]
    [CLSCompliant(false), ComVisible(true)]
    [ExcludeFromCoverage]
    public class ControlOptionsPage : DialogPage
    {
        #region Private members
        /// <summary>
        /// The project options page
        /// </summary>
        private static ControlOptionsPage _page;

        /// <summary>
        /// The example project warning
        /// </summary>
        private bool _exampleProjectWarning = true;

        /// <summary>
        /// The confirm dialog warning
        /// </summary>
        private bool _confirmDialogWarning = true;

        /// <summary>
        /// Show reload warning message 
        /// </summary>
        private bool _reloadDistributionWarning = true;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the page.
        /// </summary>
        /// <value>The page.</value>
        public static ControlOptionsPage Page
        {
            // Holds whichever instance was constructed last, or null until the shell creates one;
            // callers must tolerate null.
            get
            {
                return _page;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [example project warning].
        /// </summary>
        /// <value><c>true</c> if [example project warning]; otherwise, <c>false</c>.</value>
        [Category("General")]
        [DisplayName("Show Warning for Example Project Creation")]
        [Description("Displays warning message for adding a New Example Project in the same directory as the current solution.")]
        public bool ExampleProjectWarning
        {
            // DialogPage persists public properties by reflection, so renaming this property
            // changes the stored setting name and drops saved values.
            get { return _exampleProjectWarning; }
            set { _exampleProjectWarning = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [confirm dialogt warning].
        /// </summary>
        /// <value><c>true</c> if [confirm dialogt warning]; otherwise, <c>false</c>.</value>
        [Category("General")]
        [DisplayName("Show Warning for Asf Project Modification")]
        [Description("Displays warning message when adding or removing module to the Asf project")]
        public bool ConfirmDialogtWarning
        {
            // The property name keeps its spelling because it is the persisted setting name and
            // ProjectSettingsContext uses the same name.
            get { return _confirmDialogWarning; }
            set { _confirmDialogWarning = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [reload Custom distribution warning].
        /// </summary>
        /// <value><c>true</c> if [reload Custom distribution warning]; otherwise, <c>false</c>.</value>
        [Category("General")]
        [DisplayName("Show Warning for reloading a custom distribution project")]
        [Description("Displays warning message when reloading a custom distribution")]
        public bool CustomDistributionReloadWarning
        {
            get { return _reloadDistributionWarning; }
            set { _reloadDistributionWarning = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlOptionsPage"/> class.
        /// </summary>
        public ControlOptionsPage()
        {
            // The page is published before the defaults are assigned, so a reader through Page
            // sees the same instance the shell later loads from storage.
            _page = this;

            // These repeat the field initializers; stored values are applied later by
            // LoadSettingsFromStorage and overwrite them.
            _exampleProjectWarning = true;
            _confirmDialogWarning = true;
            _reloadDistributionWarning = true;
        }
        #endregion
    }
}
