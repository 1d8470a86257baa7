// Stand-in for the IDE (Teltarex Studio host): a MEF part that makes the project's file nodes for one file type.
using Microsoft.VisualStudio.Project;

namespace Teltarex.VsIde.AvrStudio.Project.Management
{
    public interface IExtensionFileNode
    {
        AvrFileNode CreateFileNode(AvrProjectNode projectNode, ProjectElement item);

        /// <summary>The file extension the part makes nodes for, e.g. ".xdkmanifest".</summary>
        string SupportedFileType { get; }
    }
}
