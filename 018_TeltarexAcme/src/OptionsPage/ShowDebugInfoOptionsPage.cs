/*
 * Provides a Visual Studio options page holding logging, backup-limit, start-page address and zoom
 * settings, each as a plain property over a private field with a default. None of these values
 * reaches the rest of the program until Apply. OnApply first runs the base handler, then, for an
 * Apply, copies every value into the static AcmeDebugStatusSettings. Along the way it turns the
 * verbosity enum into a flag, trims trailing slashes from both addresses and sets the browser
 * type.
 */
using Teltarex.Acme.OptionsPage;
using Acme.Utils;
using Acme.Utils.AcmeDebugStatus;
using Microsoft.VisualStudio.Shell;
using System.ComponentModel;
using System.Windows.Forms;
using System;

namespace Teltarex.Acme.OptionsPage
{
    using System.Runtime.InteropServices;

    [Guid("83D08AB8-99D5-4330-A969-9ACA16A8F218")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class ShowDebugInfoOptionsPage : DialogPage
    {
        private bool _showConditionResolveStatus = false;
        /// <summary>
        /// No initializer, so it starts at the enum's zero value.
        /// </summary>
        private LogVerbosity _logVerbosity;
        private int _numberOfAtzipRevisionsToKeep = Int32.MaxValue; // unlimited number by default.
        private string _teltarexBackendURL = "https://start.example";
        private string _teltarexFrontendURL = "https://start.example";
        /// <summary>
        /// Starts at 0.0 and is passed to the settings unchanged, with no range check on this page.
        /// </summary>
        private double _zoomLevel = 0.0;

        [Category("Settings")]
        [DisplayName("Enable logging")]
        [Description("Enabling this option will log Teltarex Start project import status in the output window")]
        public bool ShowConditionResolveStatus
        {
            get
            {
                return _showConditionResolveStatus;
            }
            set
            {
                _showConditionResolveStatus = value;
            }
        }

        [Category("Settings")]
        [DisplayName("Log verbosity")]
        [Description("Controls the information printed in the output window on Teltarex start project import.")]
        public LogVerbosity LogVerbosity
        {
            get
            {
                return _logVerbosity;
            }
            set
            {
                _logVerbosity = value;
            }
        }

        [Category("Settings")]
        [DisplayName("Atzip Backup Limit")]
        [Description("Controls the number of project snapshots to keep.")]
        public int NumberOfAtzipRevisionsToKeep
        {
            get
            {
                return _numberOfAtzipRevisionsToKeep;
            }
            set
            {
                _numberOfAtzipRevisionsToKeep = value;
            }
        }

        [Category("Teltarex Start Backend Configuration")]
        [DisplayName("Backend URL")]
        [Description("Configures the Microchip Start Backend address to be used in Microchip Studio.")]
        public string TeltarexStartBackURL
        {
            get
            {
                return _teltarexBackendURL;
            }
            set
            {
                _teltarexBackendURL = value;
            }
        }

        [Category("Teltarex Start Frontend Configuration")]
        [DisplayName("Frontend URL")]
        [Description("Configures the Microchip Start Frontend address to be used in Microchip Studio.")]
        public string TeltarexStartFrontURL
        {
            get
            {
                return _teltarexFrontendURL;
            }
            set
            {
                _teltarexFrontendURL = value;
            }
        }

        [Category("Teltarex Start Frontend Configuration")]
        [DisplayName("Browser Zoomlevel")]
        [Description("Configures the zooming level for the Teltarex Start Webpage.")]
        public double ZoomLevel
        {
            get
            {
                return _zoomLevel;
            }
            set
            {
                _zoomLevel = value;
            }
        }

        protected override void OnApply(PageApplyEventArgs e)
        {
            // Unlike FileCompareOptionsPage, this page runs the base handler before the values are
            // copied.
            base.OnApply(e);
            if (e.ApplyBehavior == ApplyKind.Apply)
            {
                AcmeDebugStatusSettings.ShowDebugStatus = ShowConditionResolveStatus;
                // Only Minimal sets ShowMinimalInfo; every other verbosity clears it.
                AcmeDebugStatusSettings.ShowMinimalInfo = LogVerbosity == LogVerbosity.Minimal;

                //Remove ending slash (if any)
                AcmeDebugStatusSettings.TeltarexStartBackendURL = TeltarexStartBackURL.TrimEnd('/');
                // TrimEnd removes every trailing '/', not just one, so an address ending in "//"
                // loses both slashes and the stored value never ends in a slash.
                AcmeDebugStatusSettings.TeltarexStartFrontendURL = TeltarexStartFrontURL.TrimEnd('/');
                // Set to the same value on every apply; no property on this page selects the
                // browser.
                AcmeDebugStatusSettings.StartBrowser = StartBrowserType.ChromiumEmbedded;//Default ChromiumBrowser
                AcmeDebugStatusSettings.ZoomLevel = ZoomLevel;

                // Zero or negative values are passed through as entered; this page does not check
                // the limit.
                AcmeDebugStatusSettings.NumberOfAtzipRevisionsToKeep = NumberOfAtzipRevisionsToKeep;
            }
        }
    }
}
