/*
 * Builds and caches the example project templates that apply to a device series, along with a
 * category and keyword classification of them, separately for each extension id and ASF version.
 * GetExampleProjectTemplates looks up the version cache, then the series entry inside it. On a
 * miss it loads every example project in that distribution version and keeps those whose device
 * the device service recognizes. It turns each into template metadata and files the ones matching
 * the series into the classification. A series result is stored in both maps of its version cache,
 * and RemoveItemFromCache drops a whole version so the next request reloads it.
 */
using System;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Configuration.Categories;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    public static class ExampleProjectTemplateConfigurationManager
    {
        /// <summary>
        /// Keyed by extensionId + "_" + asfVersion, so "ext" and "1.0" give "ext_1.0". This key
        /// compares case-sensitively, unlike the inner series maps.
        /// </summary>
        private static Dictionary<string, AsfVersionBasedExampleProjectCache> AsfVersionBasedExampleProjectCaches = new Dictionary<string, AsfVersionBasedExampleProjectCache>();
        
        /// <summary>
        /// Creates and registers an empty cache on first request, so callers always receive a
        /// non-null cache.
        /// </summary>
        private static AsfVersionBasedExampleProjectCache GetCache(string extensionId, string asfVersion)
        {
            if (!AsfVersionBasedExampleProjectCaches.ContainsKey(GetCacheKey(extensionId, asfVersion)))
            {
                var cache = new AsfVersionBasedExampleProjectCache();
                cache.AsfVersion = asfVersion;
                cache.ExtensionId = extensionId;
                AsfVersionBasedExampleProjectCaches[GetCacheKey(extensionId, asfVersion)] = cache;
            }
            return AsfVersionBasedExampleProjectCaches[GetCacheKey(extensionId, asfVersion)];
        }

        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        public static void RemoveItemFromCache(string extensionId, string asfVersion)
        {
            if (AsfVersionBasedExampleProjectCaches.ContainsKey(GetCacheKey(extensionId, asfVersion)))
            {
                AsfVersionBasedExampleProjectCaches.Remove(GetCacheKey(extensionId, asfVersion));
            }
        }

        private static string GetCacheKey(string extensionId, string asfVersion)
        {
            return extensionId + "_" + asfVersion;
        }
       
        public static IDictionary<string, ExampleProjectTemplateConfigurationInfo> GetExampleProjectTemplates(string extensionId, string asfversion, string seriesName, out ProjectClassification<ExampleProjectTemplateConfigurationInfo> projectClassification)
        {
            try
            {
                var cache = GetCache(extensionId, asfversion);
                // Assigned before any lookup so the out parameter is set on the cache-hit path
                // even when no classification was stored for the series.
                projectClassification = null;
                // Series names compare without regard to case, so "SeriesA" and "seriesa" share
                // one entry.
                if (cache.ExampleProjectConfigurationCache.ContainsKey(seriesName))
                {
                    if (cache.ExampleProjectClassificationCache.ContainsKey(seriesName))
                    {
                        projectClassification = cache.ExampleProjectClassificationCache[seriesName];
                    }
                    return cache.ExampleProjectConfigurationCache[seriesName];
                }

                projectClassification = new ProjectClassification<ExampleProjectTemplateConfigurationInfo>();
                IDictionary<string, ExampleProjectTemplateConfigurationInfo> exampleProjectTemplateConfigurations =
                    LoadExampleProjectTemplates(extensionId, asfversion, seriesName, projectClassification);

                // Stored only after a successful load, so a load that throws leaves no entry and
                // the next call tries again.
                cache.ExampleProjectConfigurationCache[seriesName] = exampleProjectTemplateConfigurations;
                cache.ExampleProjectClassificationCache[seriesName] = projectClassification;
                return exampleProjectTemplateConfigurations;
            }
            catch (Exception ex)
            {
                // The new message carries the series name and the caught message, and the caught
                // exception's InnerException becomes the new inner exception.
                throw new Exception(string.Format("Could not obtain Example Project Template configuration information for '{0}'. {1}", seriesName, ex.Message), ex.InnerException);
            }
        }

        private static IDictionary<string, ExampleProjectTemplateConfigurationInfo> LoadExampleProjectTemplates(string extensionId, string asfVersion, string deviceSeriesName, ProjectClassification<ExampleProjectTemplateConfigurationInfo> projectClassification)
        {
            // Keyed by template id ignoring case; a later project with the same id replaces the
            // earlier one.
            Dictionary<string, ExampleProjectTemplateConfigurationInfo> exampleConfigurationsForDeviceSeries = new Dictionary<string, ExampleProjectTemplateConfigurationInfo>(StringComparer.InvariantCultureIgnoreCase);
            // Reads every example project of the version, not just the requested series; the
            // series filter is applied further down, after the metadata is built.
            var exampleProjects = AsfDistributionManager.Instance.GetVersion(extensionId, asfVersion).ExampleProjects;
            foreach (var exampleProject in exampleProjects)
            {
                // A project is skipped entirely when the device service is absent, cannot resolve
                // its device name, or throws.
                if (IsSupportedDevice(exampleProject.Device))
                {
                    var exampleProjectMetadata = new ExampleProjectTemplateMetadata();
                    exampleProjectMetadata.Device = exampleProject.Device;
                    exampleProjectMetadata.DeviceSeries = exampleProject.DeviceSeries;
                    exampleProjectMetadata.ExampleProjectHelpPageUrl = exampleProject.HelpUrl;
                    exampleProjectMetadata.ExampleProjectHelpPagePath = exampleProject.HelpPath; 
                    exampleProjectMetadata.ProjectName = exampleProject.Caption;
                    exampleProjectMetadata.ProjectDescription = exampleProject.Description;
                    exampleProjectMetadata.AutoGeneratedProjectNamePrefix = exampleProject.Name;
                    exampleProjectMetadata.ProjectRefs = exampleProject.ProjectRefs;
                    try
                    {
                        // The first Kit keyword names the board. If there is none or the lookup
                        // throws, the board is recorded as "Unknown Board".
                        exampleProjectMetadata.KitName = exampleProject.GetKeyWords("Kit")[0];
                    }
                    catch
                    {
                        exampleProjectMetadata.KitName = "Unknown Board";
                    }

                    // Determine which project templates should be displayed
                    ExampleProjectTemplateCategoryFilter categoryFilter = ExampleProjectTemplateCategoryFilter.None;
                    categoryFilter = ExampleProjectTemplateCategoryFilter.None;
                    // Category keywords combine as flags, so "Drivers" and "Services" give Drivers
                    // | Services. Unrecognized values are ignored, and with none the filter stays
                    // None.
                    foreach (string type in exampleProject.GetKeyWords("Category"))
                    {
                        switch (type)
                        {
                            case "Components": categoryFilter |= ExampleProjectTemplateCategoryFilter.Components; break;
                            case "Drivers": categoryFilter |= ExampleProjectTemplateCategoryFilter.Drivers; break;
                            case "Services": categoryFilter |= ExampleProjectTemplateCategoryFilter.Services; break;
                            case "Applications": categoryFilter |= ExampleProjectTemplateCategoryFilter.Applications; break;
                        }
                    }
                    exampleProjectMetadata.CategoryFilter = categoryFilter;

                    // Each category maps to its own de-duplicated keyword set; a category listed
                    // twice replaces its earlier set.
                    foreach (var category in exampleProject.Categories)
                    {
                        HashSet<string> keywords = new HashSet<string>();
                        foreach (var keyword in exampleProject.GetKeyWords(category))
                        {
                            keywords.Add(keyword);
                        }
                        exampleProjectMetadata.CategoryKeywords[category] = keywords;
                    }

                    foreach (var licenseFile in exampleProject.LicenseFiles)
                    {
                        // Each license entry is tagged with the extension and version it came
                        // from.
                        ExampleProjectTemplateMetadata.ExampleProjectLicenseInfo licenseInfo = new ExampleProjectTemplateMetadata.ExampleProjectLicenseInfo(licenseFile.Key, licenseFile.Value.LicenseCaption, licenseFile.Value.LicenseUuid, licenseFile.Value.LicenseVersion);
                        licenseInfo.AsfVersion = asfVersion;
                        licenseInfo.ExtensionId = extensionId;
                        exampleProjectMetadata.Licenses.Add(licenseInfo);
                    }

                    // A project matches when its series equals the requested one ignoring case, or
                    // when it has references and a blank series. A project with two ProjectRefs
                    // and no series therefore appears under every series requested.
                    if (string.Compare(exampleProject.DeviceSeries, deviceSeriesName, true) == 0 || IsSolutionDeviceSeriesEmpty(exampleProject))
                    {
                        var exampleProjectConfigurationInfo = new ExampleProjectTemplateConfigurationInfo
                                                                  {
                                                                      Id = exampleProject.Id,
                                                                      Name = exampleProject.Name,
                                                                      TemplateMetadata = exampleProjectMetadata
                                                                  };
                        
                        // Only projects that reach the result update the classification, so its
                        // categories list matching templates only.
                        AddCategoriesAndKeywords(exampleProjectConfigurationInfo, projectClassification);

                        exampleConfigurationsForDeviceSeries[exampleProjectConfigurationInfo.Id] = exampleProjectConfigurationInfo;                       
                    }
                }
            }

            return exampleConfigurationsForDeviceSeries;
        }
        
              
        private static bool IsSupportedDevice(string mcuName)
        {
            var deviceService = Studio.Services.ATServiceProvider.DeviceService;
            if (deviceService != null)
            {
                try
                {
                    var deviceInfo = deviceService.GetDeviceFromName(mcuName);
                    if (deviceInfo != null)
                    {
                        return true;
                    }
                }
                catch { }
            }

            return false;
        }

        /// <summary>
        /// True only when the project has at least one reference and its series is null, empty or
        /// whitespace.
        /// </summary>
        private static bool IsSolutionDeviceSeriesEmpty(ProjectTemplateData exampleProject)
        {
            return (((exampleProject.ProjectRefs.Count > 0) && (string.IsNullOrWhiteSpace(exampleProject.DeviceSeries))) ? true : false);     
        }

        /// <summary>
        /// Adds the category and each keyword first, then indexes Categories and ProjectKeywords
        /// directly, so those entries must exist once AddCategory and AddKeyword have run. A
        /// template whose metadata has no category keywords is left out of the classification.
        /// </summary>
        private static void AddCategoriesAndKeywords(ExampleProjectTemplateConfigurationInfo exampleProjectConfigurationInfo, ProjectClassification<ExampleProjectTemplateConfigurationInfo> projectClassification)
        {
            if (exampleProjectConfigurationInfo.TemplateMetadata != null && exampleProjectConfigurationInfo.TemplateMetadata.CategoryKeywords.Count >0)
            {
                foreach (KeyValuePair<string, HashSet<string>> kvPair in exampleProjectConfigurationInfo.TemplateMetadata.CategoryKeywords)
                {
                    string categoryKey = kvPair.Key;
                    HashSet<string> categoryKeywords = kvPair.Value;

                    projectClassification.AddCategory(categoryKey);
                    ProjectCategory<ExampleProjectTemplateConfigurationInfo> category = projectClassification.Categories[categoryKey];

                    foreach (string keyword in categoryKeywords)
                    {
                        category.AddKeyword(keyword);
                        category.ProjectKeywords[keyword].AddProject(exampleProjectConfigurationInfo);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Holds the results for one extension and ASF version. Both maps are keyed by series name
    /// ignoring case and are filled together by GetExampleProjectTemplates.
    /// </summary>
    public class AsfVersionBasedExampleProjectCache
    {
        public string AsfVersion { get; set; }
        
        public string ExtensionId { get; set; }
        
        public IDictionary<string, IDictionary<string, ExampleProjectTemplateConfigurationInfo>> ExampleProjectConfigurationCache = new Dictionary<string, IDictionary<string, ExampleProjectTemplateConfigurationInfo>>(StringComparer.InvariantCultureIgnoreCase);
        
        public IDictionary<string, ProjectClassification<ExampleProjectTemplateConfigurationInfo>> ExampleProjectClassificationCache = new Dictionary<string, ProjectClassification<ExampleProjectTemplateConfigurationInfo>>(StringComparer.InvariantCultureIgnoreCase);
    }
}
