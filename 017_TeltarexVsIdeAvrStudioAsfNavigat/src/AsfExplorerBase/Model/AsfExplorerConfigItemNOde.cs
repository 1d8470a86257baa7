/*
 * Models a tree leaf for a module configuration file and opens it in the Visual Studio editor on
 * double click. The flow matches the API item node: the constructor stores the path and binds
 * OnDoubleClicked to OpenFileInEditor. That method prefers the caller's OnDoubleClickExecute
 * callback and otherwise opens the file through DTE when it exists. The icon is decoded into
 * memory from an embedded resource on each ImageSource read, and the resource stream is closed
 * immediately afterwards.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils;
using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model
{
    using Project = EnvDTE.Project;
    /// <summary>
    /// Leaf node whose ItemPath is a file path; ToolTip shows that path, and Project is read from
    /// the parent.
    /// </summary>
    public class AsfExplorerConfigItemNode: AsfExplorerItemNode
    {
        #region fields
        /// <summary>
        /// Set once by the constructor; assigning another command through OnDoubleClicked replaces
        /// the whole open behaviour.
        /// </summary>
        private ICommand _onDoubleClicked;
        private System.Windows.Media.ImageSource _imageSource;
        /// <summary>
        /// Public field behind the Parent override, so writes to the field and to the property
        /// change the same reference.
        /// </summary>
        public IAsfExplorerTreeNode _parent;
        /// <summary>
        /// When null, OpenFileInEditor falls back to opening the file itself.
        /// </summary>
        public Action<AsfExplorerItemNodeEventArgs> OnDoubleClickExecute { get; set; }
        #endregion
        #region Constructor

        /// <summary>
        ///     Creates a new AsfItem with a specific name and "on double clicked" action.
        /// </summary>
        /// <param name="name">The name of the item.</param>
        /// <param name="contentId">The id for the module.</param>
        /// <param name="filePath">Path to the file</param>
        /// <param name="executeOnDoubleClick">
        ///     The action to be executed when clicked on.
        /// </param>
        public AsfExplorerConfigItemNode(string name, string contentId, string filePath, IAsfExplorerTreeNode parent, Action<AsfExplorerItemNodeEventArgs> executeOnDoubleClick = null)
            : base(name, contentId, parent)
        {
            ItemPath = filePath;
            _parent = parent;
            // The command has no CanExecute predicate, so it is always enabled.
            _onDoubleClicked = new RelayCommand<EventArgs>(OpenFileInEditor);
            OnDoubleClickExecute = executeOnDoubleClick;
        }
        #endregion
        #region Implementation of IAsfExplorerTreeNode
        public override ICommand OnDoubleClicked
        {
            get { return _onDoubleClicked; }
            set { _onDoubleClicked = value; }
        }

        public override System.Windows.Media.ImageSource ImageSource
        {
            get
            {
                // Rebuilt on every get, so anything assigned through the setter is never returned.
                _imageSource = GetImage();
                return _imageSource;
            }
            set
            {
                _imageSource = value;
            }
        }
        public override string ToolTip
        {
            get
            {
                // The tooltip is the full path, for example the file's absolute location on disk.
                return ItemPath;
            }
        }

        public override Project Project
        {
            get
            {
                // Requires a parent; a node built with a null parent throws here.
                return Parent.Project;
            }
        }

        public override IAsfExplorerTreeNode Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent =  value;
            }
        }
        #endregion

        #region Private Implementations
        private static BitmapImage GetImage()
        {
            var retVal = new BitmapImage();
            // Returns null when the resource name is not found; the finally block below checks for
            // that before closing.
            var themeIconStream = typeof(AsfExplorerModuleNode).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.Navigator.Resources.config16x16.ico");
            try
            {
                retVal.BeginInit();
                // OnLoad makes EndInit read the whole stream, which is what allows the stream to
                // be closed in the finally block without losing the image.
                retVal.CacheOption = BitmapCacheOption.OnLoad;
                retVal.StreamSource = themeIconStream;
                retVal.EndInit();
            }
            finally
            {
                // Runs even if decoding throws, so the resource stream is always released.
                if(themeIconStream!=null)
                    themeIconStream.Close();
            }
            return retVal;
        }

        /// <summary>
        /// Handle double click here.
        /// </summary>
        /// <param name="eventArgs"></param>
        private void OpenFileInEditor(EventArgs eventArgs)
        {
            //allow view model to be dumb.
            if (OnDoubleClickExecute != null)
            {
                // Passes this node so the handler can read its ItemPath, Parent or Project.
                OnDoubleClickExecute(new AsfExplorerItemNodeEventArgs(this));
            }
            else
            {
                DefaultOpenInEditor(eventArgs);
            }
        }

        private void DefaultOpenInEditor(EventArgs args)
        {
            // Without a shell DTE service the method simply returns.
            DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (null != dte)
            {
                // Nothing happens when the path does not exist; "Auto" lets Visual Studio pick the
                // editor and false opens the document writable.
                if (File.Exists(ItemPath))
                    dte.Documents.Open(ItemPath, "Auto", false);
            }
        }
        #endregion

    }
}
