/*
 * Models documentation-link leaves whose double-click command hands a URI or path to the operating
 * system shell. The base class keeps the link in ItemPath and binds OnDoubleClicked to OpenUrl.
 * Its icon is whatever was last assigned to ImageSource, which is null until set. The two
 * subclasses each assign ImageSource once in their constructors from an overridden GetImage that
 * loads a different embedded icon. Unlike the other item nodes, the image is therefore built once
 * per node rather than on every read.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model
{
    /// <summary>
    /// Node that opens a documentation link when double clicked.
    /// </summary>
    public class AsfExplorerDocLinkItemNode : AsfExplorerItemNode
    {
        #region fields
        /// <summary>
        /// Bound at construction to OpenUrl; the setter can swap in any other command.
        /// </summary>
        private ICommand _onDoubleClicked;
        private System.Windows.Media.ImageSource _imageSource;
        #endregion
        #region Constructor

        /// <summary>
        ///     Creates a new ASF DOC Link Node
        /// </summary>
        /// <param name="name">The name of the item.</param>
        /// <param name="contentId">The id for the module.</param>
        /// <param name="uriString">The Uri.</param>
        /// <param name="parent">Parent of this node.</param>
        public AsfExplorerDocLinkItemNode(string name, string contentId, string uriString, IAsfExplorerTreeNode parent)
            : base(name, contentId, parent)
        {
            ItemPath = uriString;
            // No callback hook exists here, so every double click goes straight to OpenUrl.
            _onDoubleClicked = new RelayCommand<EventArgs>(OpenUrl);
        }
        #endregion

        #region Implementation of IAsfExplorerTreeNode
        public override System.Windows.Input.ICommand OnDoubleClicked
        {
            get { return _onDoubleClicked; }
            set { _onDoubleClicked = value; }
        }

        public override System.Windows.Media.ImageSource ImageSource
        {
            get
            {
                // Plain stored value: the base class never builds an image, so it stays null
                // unless a subclass or caller assigns one.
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
                // The tooltip shows the raw link string.
                return ItemPath;
            }
        }
        /// <summary>
        /// Open a new Url in a browser.
        /// </summary>
        /// <param name="args"> Command parameter, not used.</param>
        public void OpenUrl(EventArgs args)
        {
            try
            {
                    // Process.Start passes a URL or file path to the shell, which picks the
                    // handler; a null or empty ItemPath does nothing.
                    if (!string.IsNullOrEmpty(ItemPath))
                        Process.Start(ItemPath);
            }
            catch (Exception ex)
            {
                // Any failure, such as an unknown scheme or a missing target, is shown as a
                // warning dialog and does not propagate out of the command.
                MessageBox.Show(string.Format("Could not navigate to page. {0}", ex.Message), "Failed to load the content", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

        }

        #endregion

        #region Private Implementations
        /// <summary>
        /// Returns an empty image; subclasses override it, and this base class never calls it
        /// itself.
        /// </summary>
        protected virtual BitmapImage GetImage()
        {
            return new BitmapImage();
        }
        #endregion
    }

    /// <summary>
    /// Node for general asf doc links in explorer.
    /// </summary>
    public class AsfExplorerApiDocLinkItemNode : AsfExplorerDocLinkItemNode
    {
        /// <summary>
        /// Node for the API reference documentation link, shown with its own icon.
        /// </summary>
        public AsfExplorerApiDocLinkItemNode(string name, string contentId, string uriString, IAsfExplorerTreeNode parent)
            : base(name, contentId, uriString, parent)
        {
            // Calls the virtual GetImage after base construction has finished, so this class's
            // override runs and the icon is decoded once.
            ImageSource = GetImage();
        }

        #region Private Implementations
        protected override System.Windows.Media.Imaging.BitmapImage GetImage()
        {
            var retVal = new System.Windows.Media.Imaging.BitmapImage();
            var themeIconStream = typeof(AsfExplorerModuleNode).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.Navigator.Resources.asfdoc.ico");
            try
            {
                retVal.BeginInit();
                // OnLoad decodes the image fully during EndInit, so closing the stream in finally
                // keeps the bitmap usable.
                retVal.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                retVal.StreamSource = themeIconStream;
                retVal.EndInit();
            }
            finally
            {
                // A null stream means the resource was not found; only a real stream is closed.
                if (themeIconStream != null)
                    themeIconStream.Close();
            }
            return retVal;
        }
        #endregion
    }

    /// <summary>
    /// Asf Getting Started Guide.
    /// </summary>
    public class AsfExplorerGettingStartedDocLinkItemNode : AsfExplorerDocLinkItemNode
    {
        /// <summary>
        /// Node for the getting started guide link, shown with the quick start icon.
        /// </summary>
        public AsfExplorerGettingStartedDocLinkItemNode(string name, string contentId, string uriString, IAsfExplorerTreeNode parent)
            : base(name, contentId, uriString, parent)
        {
            // Sets the icon once from this class's GetImage override.
            ImageSource = GetImage();
        }

        #region Private Implementations
        protected override System.Windows.Media.Imaging.BitmapImage GetImage()
        {
            var retVal = new System.Windows.Media.Imaging.BitmapImage();
            // The using block disposes the stream after EndInit; with OnLoad caching the decoded
            // image stays valid.
            using (var themeIconStream = typeof(AsfExplorerModuleNode).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.Navigator.Resources.QuickStartGuide.ico"))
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
