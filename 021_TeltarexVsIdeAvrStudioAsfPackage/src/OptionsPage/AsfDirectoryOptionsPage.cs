namespace Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using global::Asf.Service.Interface;
    using Microsoft.VisualStudio.Shell;

    /// <summary>
    /// The class that represents ASF Configuration option page.
    /// </summary>
    [Guid("8F518BCE-33D6-4D5A-A4FD-EC06E27B0D9B")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(false)]
    [ExcludeFromCoverage]
    public class AsfDirectoryOptionsPage : DialogPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AsfDirectoryOptionsPage"/> class
        /// </summary>
        public AsfDirectoryOptionsPage()
        {
            // Default for a new page, before persisted settings load.
            this.AddFilesAsLink = true;
        }

        /// <summary>
        /// Gets or sets the ASF distribution base directory path.
        /// </summary>
        [Category("Custom Distribution Settings")]
        [DisplayName("Path")]
        [Description("The base path of the ASF distribution directory.")]
        public string AsfDistributionBasePath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether files from custom distribution are added as link.
        /// </summary>
        [Category("Custom Distribution Settings")]
        [DisplayName("AddFilesAsLink")]
        [Description("Specify whether files from custom distribution will be added as link")]
        public bool AddFilesAsLink { get; set; }

        /// <summary>
        /// Determines whether the specified path corresponds to a custom distribution or not.
        /// </summary>
        /// <param name="customDir">The custom distribution directory path.</param>
        /// <returns>The value that corresponds to whether or not the path corresponds to a custom distribution.</returns>
        private static bool IsCustomDistribution(string customDir)
        {
            // A folder counts as a distribution only if extension.xml sits directly inside it.
            var extensionPath = Path.Combine(customDir, "extension.xml");

            if (Directory.Exists(customDir) && File.Exists(extensionPath))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the content Id and version from extension.xml
        /// </summary>
        /// <param name="customDir">The custom distribution directory path.</param>
        /// <param name="contentId">The content Id</param>
        /// <param name="version">The version</param>
        private static void GetContentIdAndVersion(string customDir, out string contentId, out string version)
        {
            // Empty strings are returned when extension.xml is missing.
            contentId = string.Empty;
            version = string.Empty;
            var extensionPath = Path.Combine(customDir, "extension.xml");

            if (!File.Exists(extensionPath))
            {
                return;
            }

            var extensionXmlParser = new ExtensionXmlParser(extensionPath);
            contentId = extensionXmlParser.Uuid;
            version = extensionXmlParser.Version;
        }

        /// <summary>
        /// Determines whether the version specified in extension.xml already exists or not.
        /// </summary>
        /// <param name="contentId">The content Id of the custom distribution</param>
        /// <param name="version">The version extracted from extension.xml</param>
        /// <returns>The value that corresponds to whether or not the version already exists.</returns>
        private static bool DoesVersionAlreadyExist(string contentId, string version)
        {
            return AsfDistributionManager.Instance.GetVersion(contentId, version) != null;
        }

        /// <summary>
        /// Determines whether the specified paths corresponds to a valid custom distribution path or not.
        /// </summary>
        /// <param name="customDistributions">The list of custom distribution directory paths.</param>
        /// <returns>The value that corresponds to whether or not the paths correspond to a custom distribution.</returns>
        private static bool AreCustomDistributionPathsValid(IEnumerable<string> customDistributions)
        {
            // Stops at the first failure, showing one warning per Apply.
            foreach (var customDistribution in customDistributions)
            {
                ////Check if the specified path is a valid directory
                if (!IsCustomDistribution(customDistribution))
                {
                    var message = Environment.NewLine + customDistribution + Environment.NewLine;
                    MessageBox.Show("The custom Distribution directory specified does not point to a valid directory." + message, "Warning", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }

                string contentId;
                string version;
                GetContentIdAndVersion(customDistribution, out contentId, out version);

                ////Check if the version existing in the custom distribution directory already exists
                if (DoesVersionAlreadyExist(contentId, version))
                {
                    var message = Environment.NewLine + customDistribution + Environment.NewLine;
                    MessageBox.Show("The version specified in custom Distribution directory already exists" + message, "Warning", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }

                ////Check if 2 paths have same content Id and version
                foreach (var path in customDistributions)
                {
                    // Skips only identical strings; the same folder listed twice with different
                    // spelling is reported as a duplicate.
                    if (customDistribution == path)
                    {
                        continue;
                    }

                    string tempContentId;
                    string tempVersion;
                    GetContentIdAndVersion(path, out tempContentId, out tempVersion);

                    if (contentId == tempContentId && version == tempVersion)
                    {
                        var message = Environment.NewLine + customDistribution + Environment.NewLine + path;
                        MessageBox.Show("Same contentId and version number are specified in the following custom distribution directories" + message, "Warning", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Overridden method to implement handling for apply clicked from options dialog.
        /// </summary>
        /// <param name="e">The event args for apply dialog page.</param>
        protected override void OnApply(PageApplyEventArgs e)
        {
            // Runs before the settings are saved or distributions rebuilt.
            AsfWizardEventListener.Instance.OnCustomDistributionOptionChanged();
            base.OnApply(e);  //Need to call the base function so that options are saved properly.
            // All custom distributions are dropped before validation, so a failed check leaves
            // none registered.
            AsfDistributionManager.Instance.RemoveCustomDistributions();

            if (!string.IsNullOrWhiteSpace(this.AsfDistributionBasePath))
            {
                // Paths are comma separated and trimmed; a folder name containing a comma cannot
                // be entered.
                var customDistributions = this.AsfDistributionBasePath.Split(',').Select(customDistribution => customDistribution.Trim()).ToList();

                ////Validate the paths
                if (!AreCustomDistributionPathsValid(customDistributions))
                {
                    // Keeps the options dialog open on the page so the path can be corrected.
                    e.ApplyBehavior = ApplyKind.CancelNoNavigate;
                    return;
                }

                foreach (var customDistribution in customDistributions)
                {
                    var parser = new ExtensionXmlParser(Path.Combine(customDistribution, "extension.xml"));
                    // Each path is registered with the id and version read from its own
                    // extension.xml.
                    AsfDistributionManager.Instance.AddCustomDistribution(customDistribution, parser.Uuid, parser.Version);
                }
            }

            ////Clear in-memory cache, so that the distributions are refreshed.
            ASFCommandManager.ClearExmpleProjectInMemoryCacheForCustomDistribution();
        }
    }
}
