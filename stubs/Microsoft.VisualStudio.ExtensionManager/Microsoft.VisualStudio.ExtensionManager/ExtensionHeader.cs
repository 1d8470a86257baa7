// Stand-in for the IDE (Teltarex Studio host): the identity of an installed extension.
using System;

namespace Microsoft.VisualStudio.ExtensionManager
{
    public class ExtensionHeader
    {
        public string Identifier { get; set; }

        public string Name { get; set; }

        public Version Version { get; set; }
    }
}
