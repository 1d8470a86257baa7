namespace Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage
{
    #region Using namespaces
    using global::Asf.Service.Interface;
    #endregion
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using Microsoft.VisualStudio.Shell;
    using Utils;

    /// <summary>
    /// User configurable parameters for new example project options page in properties
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("5D432C40-B0B0-4A4B-9AC8-A95982369109")]
    [ExcludeFromCoverage]
    public class NewExampleProjectOptionsPage : DialogPage
    {
        /// <summary>
        /// Gets the directory where the new example project must be created.
        /// </summary>
        /// <value>
        /// The new example project location.
        /// </value>
        [Category("Project Location")]
        [DisplayName("New Example Project Location")]
        [Description("The absolute path of the location to save the new example project.")]
        public string NewExampleProjectLocation { get; set; }

        /// <summary>
        /// Gets the win32 window.
        /// </summary>
        /// <value>
        /// The window.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override System.Windows.Forms.IWin32Window Window
        {
            // The default property grid window supplied by DialogPage shows the location.
            get
            {
                // The property is still persisted by DialogPage because it is public.
                return base.Window;
            }
        }        
    }
}
