using System;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils
{
    /// <summary>
    /// Carries the tree node an action was invoked on.
    /// </summary>
    public class AsfExplorerItemNodeEventArgs : EventArgs
    {
        public IAsfExplorerTreeNode AsfExplorerTreeNode { get; private set; }

        public AsfExplorerItemNodeEventArgs(IAsfExplorerTreeNode asfExplorerTreeNode)
        {
            AsfExplorerTreeNode = asfExplorerTreeNode;
        }
    }
}
