/*
 * Builds the ASF content registry from installed extensions. Discover opens initialization on the
 * distribution and extension managers, then reads one manifest per enabled extension of the
 * manifest content type. It feeds every manifest's extension XML paths to the extension manager,
 * turns each manifest version into a distribution, and registers it with the file tracker and the
 * distribution manager. Custom distribution paths from settings are added last. Any exception is
 * stored on both managers, and both initializations are always closed with a success flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Teltarex.VsIde.AvrStudio.Asf.Navigator;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.Service.ManifestReader;
using Microsoft.VisualStudio.ExtensionManager;

namespace Teltarex.VsIde.AvrStudio.Asf.Service
{
    public class AsfContentDiscoverer
    {
        /// <summary>
        /// Used twice: to ask the extension manager for enabled extensions, and to pick the
        /// matching content entry inside each extension.
        /// </summary>
        private const string ManifestContentType = "asf-manifest";
        private readonly IVsExtensionManager _extensionManager;

        public AsfContentDiscoverer(IVsExtensionManager extensionManager)
        {
            _extensionManager = extensionManager;
        }

        /// <summary>
        /// Both managers are put into initialization before any work and always ended in the
        /// finally block, so callers can rely on EndInitialization even after a failure.
        /// </summary>
        public void Discover()
        {
            AsfDistributionManager.BeingInitialization();
            AsfExtensionManager.BeingInitialization();
            var isDone = false;

            try
            {
                var allManifests = DiscoverManifests();

                // Runs before any manifest is processed, so the extension manager holds the
                // extension XML paths from all manifests before distributions are created.
                InitializeExtensionManager(allManifests);

                foreach (var manifest in allManifests)
                {
                    ProcessManifest(manifest);
                }

                DetectAndAddCustomDistribution();

                isDone = true;
            }
            catch (Exception ex)
            {
                AsfExtensionManager.InitializationException = ex;
                AsfDistributionManager.InitializationException = ex;
            }
            finally
            {
                AsfExtensionManager.EndInitialization(isDone);
                AsfDistributionManager.EndInitialization(isDone);
            }
        }

        private IEnumerable<AsfManifest> DiscoverManifests()
        {
            // Keyed by manifest file path, so two extensions whose manifests resolve to the same
            // path give one entry, and the later extension overwrites the earlier one.
            var allInstalledExtensionLocations = new Dictionary<string, IInstalledExtension>();

            var installedExtensions = _extensionManager.GetEnabledExtensions(ManifestContentType);
            foreach (var extension in installedExtensions)
            {
                var manifestLocation = string.Empty;
                // Only the first content entry of the manifest type is used; later ones are
                // ignored.
                foreach (var content in extension.Content)
                {
                    if (content.ContentTypeName == ManifestContentType)
                    {
                        manifestLocation = Path.Combine(extension.InstallPath, content.RelativePath);
                        break;
                    }
                }
                allInstalledExtensionLocations[manifestLocation] = extension;
            }

            var manifests = new List<AsfManifest>();
            // GetAsfManifest exceptions are not caught here, so one unreadable manifest aborts the
            // whole Discover run.
            foreach (var locationDictionaryItem in allInstalledExtensionLocations)
            {
                var manifest = GetAsfManifest(locationDictionaryItem.Key, locationDictionaryItem.Value);
                if (manifest != null)
                {
                    manifests.Add(manifest);
                }
            }
            return manifests;
        }

        /// <summary>
        /// Chooses a reader from the Type attribute of the AsfContent element and returns what it
        /// reads; types other than Git, Directory and Zip yield null.
        /// </summary>
        public static AsfManifest GetAsfManifest(string contentLocation, IInstalledExtension installedExtension)
        {
            var xdoc = XElement.Parse(File.ReadAllText(contentLocation));
            string type = xdoc.Element("AsfContent").Attribute("Type").Value;
            var xElements = xdoc.Element("AsfContent").Elements("Content");

            var asfManifestType = AsfManifestReader.ParseContentType(type);
            AsfManifestReader asfReader = null;

            switch (asfManifestType)
            {
                case AsfContentType.Git:
                    // A Git manifest that lists Content elements is read like the other types;
                    // only one with none falls back to the Git reader that uses the installed
                    // extension.
                    asfReader = xElements.Count() > 0
                            ? new AsfManifestReader(contentLocation)
                            : new GitAsfManifestReader(contentLocation, installedExtension);
                    break;
                case AsfContentType.Directory:
                case AsfContentType.Zip:
                    asfReader = new AsfManifestReader(contentLocation);
                    break;
            }

            if (asfReader != null)
            {
                // The reader is disposed as soon as Read returns.
                using (asfReader)
                {
                    return asfReader.Read();
                }
            }

            return null;
        }

        private static void InitializeExtensionManager(IEnumerable<AsfManifest> manifests)
        {
            var extensions = new List<string>();
            foreach (var manifest in manifests)
            {
                extensions.AddRange(manifest.ExtensionXmlPaths);
            }
            AsfExtensionManager.Instance.Initialize(extensions);
        }

	    private static void ProcessManifest(AsfManifest manifest)
        {
            // Materialized once so the same distribution objects are both registered with the file
            // tracker and added to the manager.
            var distributions = CreateDistributions(manifest).ToList();

	        foreach (var asfDistribution in distributions)
	        {
                // Each distribution's source and config directories are passed as a two-element
                // array, one Initialize call per distribution.
                AsfFileTracker.Instance.Initialize(new[] {asfDistribution.SrcDir, asfDistribution.ConfigDir});
            }

            AsfDistributionManager.Instance.AddRange(distributions);
        }

        private static IEnumerable<AsfDistribution> CreateDistributions(AsfManifest manifest)
        {
            var result = new List<AsfDistribution>();

            foreach (var version in manifest.Content.Versions)
            {
                // Failures are isolated per version: a bad version is reported and skipped while
                // the rest of the manifest's versions are still created.
                try
                {
                    var asfDistribution = CreateDistribution(manifest, version);
                    if (asfDistribution != null)
                    {
                        result.Add(asfDistribution);
                    }
                }
                catch (Exception ex)
                {
                    var statusReportService = ATServiceProvider.StatusService;
                    if (statusReportService != null)
                    {
                        // Reported with status code 14000 as an error; when no status service is
                        // available the failure is dropped silently.
                        var statusMessage = String.Format("Error processing manifest file in {0} for extension. Exception: {1}", manifest.ManifestFileDir, ex.Message);
                        statusReportService.ReportStatus(new Status(14000, StatusSeverity.Error, statusMessage));
            }
        }
            }

            return result;
            }

        private static AsfDistribution CreateDistribution(AsfManifest asfManifest, AsfContentVersion version)
            {
            // The content root is the manifest's directory joined with the content path from the
            // manifest, e.g. "C:\m" and "asf" give "C:\m\asf".
            var distPath = Path.Combine(asfManifest.ManifestFileDir, asfManifest.Content.Path);

            // The version locator doubles as the commit tag for Git content and as the subfolder
            // name for Directory and Zip content.
            var installedAsfVersion = new InstalledAsfVersion
                                      {
                                          CommitTag = version.Locator,
                                          Description = version.Description,
                                          HelpUrl = version.HelpUrl,
                                          VersionText = version.VersionText
                                      };

            switch (asfManifest.Content.Type)
            {
                case AsfContentType.Git:
                    // Git content uses the content root itself, while the cache directory is the
                    // folder of the cache file resolved against the manifest directory.
                    return new VersionControlledAsfDistribution(asfManifest, installedAsfVersion, distPath,
                                                           Path.GetDirectoryName(Path.Combine(asfManifest.ManifestFileDir, version.ContentCacheFilePath)),
                                                           Path.Combine(asfManifest.ManifestFileDir, version.ContentCacheFilePath),
                                                           version.IsVisible);
                case AsfContentType.Directory:
                    // Directory and Zip content live in a per-version subfolder, e.g. root
                    // "C:\m\asf" with locator "3.1" gives "C:\m\asf\3.1".
                    return new DirectoryBasedAsfDistribution(asfManifest, installedAsfVersion, Path.Combine(distPath, version.Locator),
                                                             Path.GetDirectoryName(Path.Combine(asfManifest.ManifestFileDir, version.ContentCacheFilePath)),
                                                             Path.Combine(asfManifest.ManifestFileDir, version.ContentCacheFilePath),
                                                             version.IsVisible);
                case AsfContentType.Zip:
                    return new ZipBasedAsfDistribution(asfManifest, installedAsfVersion, Path.Combine(distPath, version.Locator),
                                                           Path.GetDirectoryName(Path.Combine(asfManifest.ManifestFileDir, version.ContentCacheFilePath)),
                                                           Path.Combine(asfManifest.ManifestFileDir, version.ContentCacheFilePath),
                                                           version.IsVisible);
                    default:
                    // Thrown inside CreateDistributions' try block, so an unknown type is reported
                    // like any other version failure rather than stopping discovery.
                    throw new InvalidOperationException("Unknown ASF content type: " + asfManifest.Content.Type);
            }

        }
	    /// <summary>
	    /// Called at the end of Discover inside its try block, so an exception here also marks
	    /// initialization as failed.
	    /// </summary>
	    public void DetectAndAddCustomDistribution()
		{
			if (!CustomDistributionSettings.IsCustomDistributionOptionSet())
			{
				return;
			}
		    var customDitros = CustomDistributionSettings.GetCustomDistributionPaths();
		    foreach (var path in customDitros)
		    {
		        // Each configured path is added with empty strings for the other two arguments.
		        AsfDistributionManager.Instance.AddCustomDistribution(path, "", "");
		    }
	    }
	}
}
