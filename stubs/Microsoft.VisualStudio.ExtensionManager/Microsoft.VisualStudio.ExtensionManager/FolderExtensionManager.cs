// Stand-in for the IDE (Teltarex Studio host): the extension manager over extension folders on disk.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.VisualStudio.ExtensionManager
{
    /// <summary>
    /// Every folder below the given extension roots that holds an extension.vsixmanifest is one
    /// installed, enabled extension.
    /// </summary>
    public class FolderExtensionManager : IVsExtensionManager, SVsExtensionManager
    {
        private readonly string[] _extensionRoots;

        public FolderExtensionManager(params string[] extensionRoots)
        {
            _extensionRoots = extensionRoots;
        }

        public IEnumerable<IInstalledExtension> GetEnabledExtensions(string contentTypeName)
        {
            return _extensionRoots.Where(Directory.Exists)
                .SelectMany(root => Directory.GetFiles(root, InstalledExtension.ManifestFileName, SearchOption.AllDirectories))
                .OrderBy(path => path)
                .Select(InstalledExtension.Load)
                .Where(extension => extension.Content.Any(content => content.ContentTypeName == contentTypeName))
                .ToList();
        }
    }
}
