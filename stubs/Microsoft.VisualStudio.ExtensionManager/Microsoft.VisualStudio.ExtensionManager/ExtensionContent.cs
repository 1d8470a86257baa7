// Stand-in for the IDE (Teltarex Studio host): one content entry of an installed extension.
namespace Microsoft.VisualStudio.ExtensionManager
{
    public class ExtensionContent
    {
        public string ContentTypeName { get; set; }

        /// <summary>The content's path, relative to the extension's install folder.</summary>
        public string RelativePath { get; set; }
    }
}
