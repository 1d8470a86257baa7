// Stand-in for the IDE (Teltarex Studio host): a file node of an AVR project.
using Microsoft.VisualStudio.Project;

namespace Teltarex.VsIde.AvrStudio.Project.Management
{
    public class AvrFileNode : FileNode
    {
        public AvrFileNode(string path) : base(path)
        {
        }

        public AvrFileNode(ProjectNode root, ProjectElement element) : base(root, element)
        {
        }

        /// <summary>Whether the toolchain builds files of this node's kind.</summary>
        protected virtual bool IsSupportedExtension(string toolchainName, string toolchainFlavour, string language)
        {
            return true;
        }

        /// <summary>Number of icon refreshes asked for (the stand-in has no tree to redraw).</summary>
        public int IconRefreshCount { get; private set; }

        public void RefreshIcon()
        {
            IconRefreshCount++;
        }
    }
}
