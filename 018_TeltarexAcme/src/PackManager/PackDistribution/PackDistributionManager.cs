using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Acme.PackManager.PackDistribution
{
    /// <summary>
    /// The folders that hold pack descriptions: an unzipped .atzip while it is imported, the project's
    /// START folder while its configuration is read.
    /// </summary>
    public class PackDistributionManager
    {
        public static PackDistributionManager Instance { get; } = new PackDistributionManager();

        private readonly List<string> _distributions = new List<string>();

        public void AddDistribution(string location)
        {
            if (!string.IsNullOrEmpty(location) && !_distributions.Contains(location, StringComparer.OrdinalIgnoreCase))
                _distributions.Add(location);
        }

        public void RemoveDistribution(string location)
        {
            _distributions.RemoveAll(x => string.Equals(x, location, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The generator descriptions (.gpdsc) of <paramref name="generatorId"/> with their paths, newest distribution first.</summary>
        public IEnumerable<KeyValuePair<string, PdscFileModel>> GetGeneratorDescriptions(string generatorId)
        {
            foreach (var location in Enumerable.Reverse(_distributions).Where(Directory.Exists))
                foreach (var file in Directory.GetFiles(location, "*.gpdsc", SearchOption.AllDirectories))
                {
                    var model = PdscSerializer.DeSerialize<PdscFileModel>(file);
                    if (model?.generators != null && model.generators.Any(g => g.id == generatorId))
                        yield return new KeyValuePair<string, PdscFileModel>(file, model);
                }
        }

        public IEnumerable<PdscCondition> GetGeneratorConditions(string generatorId, Dictionary<string, string> attributes)
        {
            return GetGeneratorDescriptions(generatorId).SelectMany(x => x.Value.conditions ?? new PdscCondition[0]);
        }
    }
}
