/*
 * Models the project and module levels of the explorer tree: a project node holds a list of module
 * nodes, and each module node carries identifiers, type, available configurations and display
 * styling. A module node keeps its parent only when that parent is an AsfExplorerProjectNode. It
 * takes Project from its constructor rather than from the parent. Styling is fixed at
 * construction, so modules flagged as not applied render red and struck through. Both node types
 * rebuild their embedded icon on each ImageSource read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using EnvDTE;


namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model
{
    using Project = EnvDTE.Project;
    /// <summary>
    /// Represents a package/module used in a project.
    /// </summary>
    public class AsfExplorerModuleNode : IAsfExplorerTreeNode
    {
        #region fields

        private string _name;
        private string _moduleType;
        /// <summary>
        /// Typed as the project node; any other parent type is stored as null.
        /// </summary>
        private AsfExplorerProjectNode _parent;
        /// <summary>
        /// Supplied by the caller and independent of the parent, so dependent modules can carry a
        /// project without a project parent.
        /// </summary>
        private Project _project;
        private System.Windows.Media.ImageSource _imageSource;
        private System.Windows.TextDecorationCollection _textDecoration;
        /// <summary>
        /// Starts as "Black"; the constructor sets it again in both branches.
        /// </summary>
        private string _foreColor = "Black";
        #endregion

        #region constructors
        /// <summary>
        /// Creates a new Asf Dependent module.
        /// </summary>
        /// <param name="moduleId">Module Id</param>
        /// <param name="contentId">Content Id</param>
        /// <param name="parent">Parent of this node.</param>
        /// <param name="name">The module name</param>
        /// <param name="project">The project this module is being used in.</param>
        /// <param name="moduleType">module type</param>
        /// <param name="configs">Available  module configs</param>
        /// <param name="currentConfig">The current selected config for that module.</param>
        /// <param name="changesNotApplied">The blur.</param>
        public AsfExplorerModuleNode(string moduleId, string contentId, IAsfExplorerTreeNode parent, string name, Project project, string moduleType,
            IEnumerable<string> configs, string currentConfig, bool changesNotApplied = false)
        {
            ModuelId = moduleId;
            _name = name;
            // A parent of any other IAsfExplorerTreeNode type becomes null, so Parent then returns
            // null.
            _parent = parent as AsfExplorerProjectNode;
            _project = project;
            _moduleType = moduleType;
            ContentId = contentId;
            Configs = configs;
            // A null or empty configs sequence leaves HasOptions false; for example {"a","b"}
            // gives true. Configs keeps the sequence itself, so a lazy query is enumerated again
            // by later readers.
            HasOptions = Configs != null && Configs.Count() > 0;
            CurrentConfiguration = currentConfig;
            // true gives ForeColor "Red" with a strikethrough; false gives "Black" and no
            // decoration.
            if (changesNotApplied)
            {
                ForeColor = "Red";
                TextDecoration = TextDecorations.Strikethrough;
            }
            else
            {
                ForeColor = "Black";
                TextDecoration = null;
            }
        }
        #endregion
        /// <summary>
        /// ContentId in the library.
        /// </summary>
        public string ContentId { get; private set; }

        /// <summary>
        /// Return name plus the module type.
        /// </summary>
        public string Caption
        {
            // For name "Delay" and type "driver" this yields "Delay (driver)"; a null type gives
            // "Delay ()".
            get { return _name + " (" + _moduleType + ")"; }
        }

        /// <summary>
        /// Name of this node.
        /// </summary>
        public string Name 
        {
            get
            {
                return _name;
            }
        }

        public string ModuleType
        {
            get { return _moduleType; }
        }

        public Project Project
        {
            get { return _project; }
        }

        /// <summary>
        /// Computed once in the constructor from Configs and not updated later.
        /// </summary>
        public bool HasOptions { get; private set; }

        public IEnumerable<string> Configs { get; private set; }

        /// <summary>
        /// May be null or empty; the module view model then falls back to the first config.
        /// </summary>
        public string CurrentConfiguration { get; private set; }

        public virtual System.Windows.Media.ImageSource ImageSource
        {
            get
            {
                _imageSource = GetImage();
                return _imageSource;
            }
            set
            {
                _imageSource = value;
            }
        }

        public IAsfExplorerTreeNode Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                // A new value is taken only while a parent is already set, and a value that is not
                // a project node becomes null; a node built without a project parent keeps null.
                if(_parent != null)
                    _parent = value as AsfExplorerProjectNode;
            }
        }

        /// <summary>
        /// Set only by the constructor; the module view model passes it to the provider when
        /// loading items and dependencies.
        /// </summary>
        public string ModuelId
        {
            get;
            private set;
        }

        /// <summary>
        /// Color name as a string, "Black" unless the node was built as not applied.
        /// </summary>
        public string ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        /// <summary>
        /// null means no decoration; TextDecorations.Strikethrough marks changes not yet applied.
        /// </summary>
        public TextDecorationCollection TextDecoration
        {
            get { return _textDecoration; }
            set { _textDecoration = value; }
        }

        #region Private Implementations

        private static System.Windows.Media.Imaging.BitmapImage GetImage()
        {
            var retVal = new System.Windows.Media.Imaging.BitmapImage();
            // Returns null when the resource name does not match; the finally block below checks
            // for that before closing.
            var themeIconStream =
                typeof (AsfExplorerModuleNode).Assembly.GetManifestResourceStream(
                    "Teltarex.VsIde.AvrStudio.Asf.Navigator.Resources.asftoplevelmodule.ico");
            try
            {
                retVal.BeginInit();
                // OnLoad decodes the image fully during EndInit, so the stream can be closed
                // immediately without invalidating the bitmap.
                retVal.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                retVal.StreamSource = themeIconStream;
                retVal.EndInit();
            }
            finally
            {
                // Runs even when decoding throws, so the resource stream is released in every
                // case.
                if (themeIconStream != null)
                    themeIconStream.Close();
            }
            return retVal;
        }
        #endregion
    }

    /// <summary>
    /// This is a mapping of a project.
    /// </summary>
    public class AsfExplorerProjectNode : IAsfExplorerTreeNode
    {
        #region Fields

        /// <summary>
        /// Overwritten on every ImageSource read, so an assigned value is never returned.
        /// </summary>
        private System.Windows.Media.ImageSource _imageSource;
        /// <summary>
        /// Created once and exposed directly, so callers add and remove modules on the same list;
        /// the project node does not set those modules' Parent.
        /// </summary>
        private readonly List<AsfExplorerModuleNode> _moduleNodes = new List<AsfExplorerModuleNode>();
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AsfExplorerProjectNode"/> class.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="project">The project.</param>
        public AsfExplorerProjectNode(string projectName, Project project = null)
        {
            Name = projectName;
            // Project defaults to null; AsfProjectTreeViewModel.ProjectPath reads Project.FullName
            // and needs it set.
            Project = project;
        }

        public string Name { get; private set; }

        public Project Project { get; private set; }

        /// <summary>
        /// Left null by the constructor, as it is for a top-level node.
        /// </summary>
        public IAsfExplorerTreeNode Parent { get; set; }

        public List<AsfExplorerModuleNode> ModuleNodes
        {
            get { return _moduleNodes; }
        }

        public System.Windows.Media.ImageSource ImageSource
        {
            get
            {
                _imageSource = GetImage();
                return _imageSource;
            }
            set
            {
                _imageSource = value;
            }
        }

        #region Private Implementations

        private static System.Windows.Media.Imaging.BitmapImage GetImage()
        {
            var retVal = new System.Windows.Media.Imaging.BitmapImage();
            // The using block closes the stream once EndInit has decoded it under OnLoad caching.
            using(var themeIconStream =
                typeof(AsfExplorerModuleNode).Assembly.GetManifestResourceStream(
                    "Teltarex.VsIde.AvrStudio.Asf.Navigator.Resources.Avrgcc.ico"))
            {
            retVal.BeginInit();
            retVal.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            retVal.StreamSource = themeIconStream;
            retVal.EndInit();
            }
            return retVal;
        }
        #endregion
    }
}
