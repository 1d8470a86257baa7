using System.Windows.Input;
using EnvDTE;


namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model
{
    using Project = EnvDTE.Project;
    /// <summary>
    /// Base for any other node in ASf explorer.
    /// </summary>
    public abstract class AsfExplorerItemNode : IAsfExplorerTreeNode
    {
        #region properties

        public abstract ICommand OnDoubleClicked { get; set; }
        public abstract System.Windows.Media.ImageSource ImageSource { get; set; }
        public string ContentId { get; private set; }
        /// <summary>
        /// Create a new Asf Sub COntrol.
        /// </summary>
        /// <param name="asfItem">Name of the item.</param>
        /// <param name="contentId">The content id that is used.</param>
        /// <param name="parent">Parent of this node.</param>
        protected AsfExplorerItemNode(string asfItem, string contentId,IAsfExplorerTreeNode parent)
        {
            Name = asfItem;
            Parent = parent;
            ContentId = contentId;
        }
        public virtual IAsfExplorerTreeNode Parent { get; set; }
        #endregion
        public string ItemPath
        {
            get;
            // Set by subclasses: a file path for file items, a URI for link items.
            protected set;
        }

        public virtual string ToolTip
        {
            get;
            // Has no public setter, so it stays null unless a subclass overrides it.
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public virtual Project Project
        {
            // Subclasses that know their project override this; the base throws.
            get { throw new System.NotImplementedException(); }
        }
    }
}
