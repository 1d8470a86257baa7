/*
 * Fills a CmsisPackInfo from the first generator description registered for a generator id.
 * Construct resets the info, then copies the pack header and device name. It turns each pack
 * component and its files into AcmeComponent and AcmeFile objects, adding each file to both its
 * component and the flat file list. Conditions are built in two passes, then linked to components
 * and files by id. AddFilters and its helpers turn each condition term's XML attributes into
 * device, toolchain, component and condition filters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Acme.DataModel.Model;
using Acme.DataModel.Model.Filter;
using Acme.PackManager.PackDistribution;

namespace Acme.PackManager
{
    /// <summary>
    /// Builds the pack information (device, components, files, conditions and their filters) from the
    /// generator description (.gpdsc) found in the registered distributions.
    /// </summary>
    public class CmsisPackInfoConstructor
    {
        /// <summary>
        /// Created on the first device filter from the device name at that time, then reused by
        /// every later device filter of this instance.
        /// </summary>
        private IDeviceDetails _deviceDetails;

        public void Construct(string generatorId, Dictionary<string, string> attributes, ref CmsisPackInfo cmsisPackInfo)
        {
            // The reset comes first, so a missing description leaves an empty info, not the
            // previous pack's data.
            cmsisPackInfo.ResetInstance();
            var description = PackDistributionManager.Instance.GetGeneratorDescriptions(generatorId).FirstOrDefault();
            if (description.Value == null)
                return;

            var model = description.Value;
            var basePath = Path.GetDirectoryName(description.Key);
            // An .atzip or snapshot keeps its pack description under .atmelstart and the files at its root.
            if (Path.GetFileName(basePath) == ".atmelstart")
                basePath = Path.GetDirectoryName(basePath);
            // Fields the description leaves null keep the values the reset gave them.
            cmsisPackInfo.Name = model.name ?? cmsisPackInfo.Name;
            cmsisPackInfo.Vendor = model.vendor ?? cmsisPackInfo.Vendor;
            cmsisPackInfo.Description = model.description ?? cmsisPackInfo.Description;
            // First throws when the description lists no generator with this id. A generator
            // without a select element leaves the device name unchanged.
            var deviceName = model.generators.First(g => g.id == generatorId).select?.Dname;
            if (!string.IsNullOrEmpty(deviceName))
                cmsisPackInfo.DeviceName = deviceName;

            foreach (var pdscComponent in model.components?.Component ?? new PdscComponent[0])
            {
                var component = new AcmeComponent
                {
                    Cvendor = pdscComponent.Cvendor,
                    Cclass = pdscComponent.Cclass,
                    Cgroup = pdscComponent.Cgroup,
                    Csub = pdscComponent.Csub,
                    Cvariant = pdscComponent.Cvariant,
                    Cversion = pdscComponent.Cversion,
                    Description = pdscComponent.description,
                    RteComponentsDotH = pdscComponent.RTE_Components_h,
                    PackBasePath = basePath,
                    Condition = pdscComponent.condition,
                    IsInstalled = true
                };
                foreach (var pdscFile in pdscComponent.files?.files ?? new PdscFile[0])
                {
                    var file = new AcmeFile
                    {
                        Category = ToCategory(pdscFile.category),
                        Attribute = Enum.TryParse(pdscFile.attr, true, out AcmeFileAttributeEnum attribute) ? attribute : AcmeFileAttributeEnum.None,
                        Name = pdscFile.name,
                        Src = pdscFile.src,
                        PackBasePath = basePath,
                        ConditionId = pdscFile.condition
                    };
                    component.Files.Add(file);
                    // The same file object goes into both lists, so the condition set later
                    // through the flat list is also seen through the component.
                    cmsisPackInfo.Files.Add(file);
                }
                cmsisPackInfo.Components.Add(component);
            }

            // All conditions are created before any filter is built. A term can then refer to a
            // condition defined later in the description. Duplicate condition ids make
            // ToDictionary throw.
            var conditions = (model.conditions ?? new PdscCondition[0]).ToDictionary(c => c.id, c => new AcmeCondition(c.id) { Description = c.description });
            cmsisPackInfo.Conditions.AddRange(conditions.Values);
            foreach (var pdscCondition in model.conditions ?? new PdscCondition[0])
            {
                var condition = conditions[pdscCondition.id];
                AddFilters(condition.RequireFilters, pdscCondition.requires, cmsisPackInfo, conditions);
                AddFilters(condition.AcceptFilters, pdscCondition.accepts, cmsisPackInfo, conditions);
                AddFilters(condition.DenyFilters, pdscCondition.denies, cmsisPackInfo, conditions);
            }
            // Components and files whose condition id is empty or unknown get a null condition.
            foreach (var component in cmsisPackInfo.Components)
                component.AcmeCondition = Find(conditions, component.Condition);
            foreach (var file in cmsisPackInfo.Files)
                file.Condition = Find(conditions, file.ConditionId);
        }

        private static AcmeCondition Find(Dictionary<string, AcmeCondition> conditions, string id)
        {
            return !string.IsNullOrEmpty(id) && conditions.TryGetValue(id, out var condition) ? condition : null;
        }

        /// <summary>The pack categories of C and C++ sources are plain sources here; unknown ones are Other.</summary>
        private static AcmeFileCategoryEnum ToCategory(PdscFileCategory category)
        {
            switch (category)
            {
                case PdscFileCategory.source:
                case PdscFileCategory.sourceC:
                case PdscFileCategory.sourceCpp:
                    return AcmeFileCategoryEnum.Source;
                default:
                    // Any other category maps to the AcmeFileCategoryEnum member of the same name,
                    // ignoring case, or to Other when there is none.
                    return Enum.TryParse(category.ToString(), true, out AcmeFileCategoryEnum result) ? result : AcmeFileCategoryEnum.Other;
            }
        }

        /// <summary>One filter for each kind of term an element holds: device, toolchain, component, condition.</summary>
        private void AddFilters(IList<IFilter> filters, PdscConditionTerm[] terms, CmsisPackInfo cmsisPackInfo, Dictionary<string, AcmeCondition> conditions)
        {
            foreach (var term in terms ?? new PdscConditionTerm[0])
            {
                // One term can carry several kinds of attributes and then yields up to four
                // filters. For example, Dname and Cclass on one term give a device filter and a
                // component filter.
                var attributes = (term.Attributes ?? new XmlAttribute[0]).ToDictionary(a => a.Name, a => a.Value);
                var device = Select(attributes, DeviceFilter.Terms);
                if (device.Any())
                    filters.Add(new DeviceFilter(device, _deviceDetails ?? (_deviceDetails = new DeviceDetails(cmsisPackInfo.DeviceName))));
                var toolchain = Select(attributes, ToolChainFilter.Terms);
                if (toolchain.Any())
                    filters.Add(new ToolChainFilter(toolchain));
                var component = Select(attributes, ComponentFilter.Terms);
                // The filter gets the first loaded component that matches, or null, together with
                // the raw terms. Only components built before this call are searched.
                if (component.Any())
                    filters.Add(new ComponentFilter(cmsisPackInfo.Components.FirstOrDefault(c => Matches(c, component)), component));
                if (attributes.TryGetValue("condition", out var conditionId))
                    filters.Add(new ConditionFilter(Find(conditions, conditionId), conditionId));
            }
        }

        private static Dictionary<string, string> Select(Dictionary<string, string> attributes, List<string> terms)
        {
            // Keys are compared with the list's default, case-sensitive string equality.
            return attributes.Where(a => terms.Contains(a.Key)).ToDictionary(a => a.Key, a => a.Value);
        }

        private static bool Matches(AcmeComponent component, Dictionary<string, string> terms)
        {
            // Each key is read as an AcmeComponent property by reflection, and values are compared
            // ignoring case. For example, {Cclass: "device"} matches a component whose Cclass is
            // "Device".
            return terms.All(t => string.Equals((string)typeof(AcmeComponent).GetProperty(t.Key).GetValue(component), t.Value, StringComparison.OrdinalIgnoreCase));
        }
    }
}
