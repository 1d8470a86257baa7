// Stand-in for the IDE (Teltarex Studio host): one installed extension, its folder, identity and content.
using System.Collections.Generic;

namespace Microsoft.VisualStudio.ExtensionManager
{
    public interface IInstalledExtension
    {
        string InstallPath { get; }

        ExtensionHeader Header { get; }

        IEnumerable<ExtensionContent> Content { get; }
    }
}
