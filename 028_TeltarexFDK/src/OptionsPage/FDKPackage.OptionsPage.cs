/*
 * Links the two Visual Studio options pages to the static settings contexts that other code reads.
 * Each saver wraps one page. Its load method registers the saver in its context, reads the
 * persisted page values and copies them into the context. Each save method copies a single context
 * value back onto the page and persists it. The pages are DialogPage subclasses whose public
 * properties appear in the options property grid.
 */
namespace Teltarex.FDK.OptionsPage
{
    using Fdk.DataProvider.ProjectSettingsSaver;
    using Asf.Service.Interface;
    using Microsoft.VisualStudio.Shell;
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Loads the three XDK flags into XdkSettingsContext and saves them back one at a time.
    /// </summary>
    [ExcludeFromCoverage]
    public class XdkSettingsSaver : IXdkSettingsSaver
    {
        private readonly XdkSettingsOptionsPage _xdkSettingsPage;

        public XdkSettingsSaver(XdkSettingsOptionsPage xdkSettingsPage)
        {
            _xdkSettingsPage = xdkSettingsPage;
        }

        /// <summary>
        /// Load xdk settings
        /// </summary>
        public void LoadXdkSettings()
        {
            // The saver is registered before the null check, so context callers always reach a
            // saver, even one whose saves return without effect.
            XdkSettingsContext.XdkSettingsSaver = this;
            if (_xdkSettingsPage == null)
            {
                return;
            }
            
            // Reads the persisted values into the page first, so the context receives the stored
            // flags rather than the constructor defaults.
            _xdkSettingsPage.LoadSettingsFromStorage();
            XdkSettingsContext.AsfXmlAutoGenerateFlag = _xdkSettingsPage.AsfXmlAutoGenerateFlag;
            XdkSettingsContext.ShowXDKOutputDirectoryPath = _xdkSettingsPage.ShowXDKOutputDirectoryPath;
            XdkSettingsContext.RebuildAndExport = _xdkSettingsPage.RebuildAndExport;
        }

        /// <summary>
        /// Stores Xdk AsfXmlAutoGenerateFlag setting in option page
        /// </summary>
        public void SaveXdkSettingAsfXmlAutoGenerateFlag()
        {
            try
            {
                if (_xdkSettingsPage == null)
                {
                    return;
                }
                // Only this one flag is copied from the context before saving; the other page
                // properties are persisted with whatever values they already hold.
                _xdkSettingsPage.AsfXmlAutoGenerateFlag = XdkSettingsContext.AsfXmlAutoGenerateFlag;
                _xdkSettingsPage.SaveSettingsToStorage();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stores Xdk ShowXDKOutputDirectoryPath setting in option page
        /// </summary>
        public void SaveXdkSettingShowXDKOutputDirectoryPath()
        {
            try
            {
                if (_xdkSettingsPage == null)
                {
                    return;
                }
                _xdkSettingsPage.ShowXDKOutputDirectoryPath = XdkSettingsContext.ShowXDKOutputDirectoryPath;
                _xdkSettingsPage.SaveSettingsToStorage();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stores Xdk RebuildAndExport setting in option page
        /// </summary>
        public void SaveXdkSettingRebuildAndExport()
        {
            try
            {
                if (_xdkSettingsPage == null)
                {
                    return;
                }
                _xdkSettingsPage.RebuildAndExport = XdkSettingsContext.RebuildAndExport;
                _xdkSettingsPage.SaveSettingsToStorage();
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Does the same for the new-project location, which is stored in
    /// FdkProjectSettingsContext.ProjectLocation.
    /// </summary>
    [ExcludeFromCoverage]
    public class FdkProjectSettingsSaver : IFdkProjectSettingsSaver
    {
        private readonly NewFdkProjectOptionsPage _fdkProjectSettingsPage;

        public FdkProjectSettingsSaver(NewFdkProjectOptionsPage fdkProjectSettingsPage)
        {
            _fdkProjectSettingsPage = fdkProjectSettingsPage;
        }

        /// <summary>
        ///  Load FDK project Settings
        /// </summary>
        public void LoadProjectLocation()
        {
            FdkProjectSettingsContext.FdkProjectSettingsSaver = this;
            if (_fdkProjectSettingsPage == null)
            {
                return;
            }
            // Stored settings are loaded before the location is copied, so the context gets the
            // persisted path.
            _fdkProjectSettingsPage.LoadSettingsFromStorage();
            FdkProjectSettingsContext.ProjectLocation = _fdkProjectSettingsPage.NewFdkProjectLocation;
        }

        /// <summary>
        /// Stores FDK new project location in option page
        /// </summary>
        public void SaveProjectLocation()
        {
            try
            {
                if (_fdkProjectSettingsPage == null)
                {
                    return;
                }
                _fdkProjectSettingsPage.NewFdkProjectLocation = FdkProjectSettingsContext.ProjectLocation;
                _fdkProjectSettingsPage.SaveSettingsToStorage();
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// The options page holding the folder where new FDK projects are created; the default
    /// property-grid window is kept.
    /// </summary>
    [ExcludeFromCoverage]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("AA192CDD-6973-442E-A1E0-00E1A0BF97D6")]
    public class NewFdkProjectOptionsPage : DialogPage
    {
        [Category("Project Location")]
        [DisplayName("New FDK Project Location")]
        [Description("The absolute path of the location to save the new FDK project.")]
        public string NewFdkProjectLocation
        {
            get;
            set;
        }

        /// <summary>
        /// The page uses the default property grid window supplied by DialogPage.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window => base.Window;

    }

    /// <summary>
    /// The options page for the three XDK packaging flags, each backed by a private field.
    /// </summary>
    [ExcludeFromCoverage]
    [CLSCompliant(false), ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("8FDF6013-A1D5-4470-829B-31B7714F06CA")]
    public class XdkSettingsOptionsPage : DialogPage
    {
        private bool _asfXmlAutoGenerationFlag;
        private bool _showXdkOutputPath;
        private bool _rebuildThenExport;

        /// <summary>
        /// All three flags default to true; stored values, when present, replace them when the page
        /// loads its settings from storage.
        /// </summary>
        public XdkSettingsOptionsPage()
        {
            _asfXmlAutoGenerationFlag = true;
            _showXdkOutputPath = true;
            _rebuildThenExport = true;
        }

        [Category("XDK Settings")]
        [DisplayName("AutoGenerate asf.xml")]
        [Description("Enabling this option will generate asf.xml while XDK packaging else use the asf.xml user has added")]
        public bool AsfXmlAutoGenerateFlag
        {
            get
            {
                return _asfXmlAutoGenerationFlag;
            }
            set
            {
                _asfXmlAutoGenerationFlag = value;
            }
        }

        [Category("XDK Settings")]
        [DisplayName("Show XDK Output Path")]
        [Description("Enabling this option will display message box which shows XDK output path after Packaging")]
        public bool ShowXDKOutputDirectoryPath
        {
            get
            {
                return _showXdkOutputPath;
            }
            set
            {
                _showXdkOutputPath = value;
            }
        }

        [Category("XDK Settings")]
        [DisplayName("Rebuild then Export while packaging")]
        [Description("Enabling this option will Rebuild then Export while Packaging")]
        public bool RebuildAndExport
        {
            get
            {
                return _rebuildThenExport;
            }
            set
            {
                _rebuildThenExport = value;
            }
        }
    }
}
