// Stand-in for the IDE (Teltarex Studio host): the extension manager, which knows the installed extensions.
using System.Collections.Generic;

namespace Microsoft.VisualStudio.ExtensionManager
{
    public interface IVsExtensionManager
    {
        /// <summary>The enabled extensions that hold content of the given type.</summary>
        IEnumerable<IInstalledExtension> GetEnabledExtensions(string contentTypeName);
    }
}
