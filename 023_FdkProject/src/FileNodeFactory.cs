/*
 * Exported through MEF as an IExtensionFileNode. It reports .xdkmanifest as its file type and
 * wraps each given project item in a new ExtensionManifestFileNode.
 */
using System.ComponentModel.Composition;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Microsoft.VisualStudio.Project;

namespace Fdk.Project
{
    [Export(typeof(IExtensionFileNode))]
    public class FileNodeFactory : IExtensionFileNode
    {
        public AvrFileNode CreateFileNode(AvrProjectNode projectNode, ProjectElement item)
        {
            return new ExtensionManifestFileNode(projectNode, item);
        }

        public string SupportedFileType => ".xdkmanifest";
    }
}
