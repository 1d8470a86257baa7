using System.Collections.Generic;
using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model
{
    using Project = EnvDTE.Project;
    /// <summary>
    /// Represents a module that another module depends on.
    /// </summary>
    public class AsfExplorerDependentModuleNode : AsfExplorerModuleNode
    {
        private System.Windows.Media.ImageSource _imageSource;
        #region Constructors
        /// <summary>
        /// This is the dependent module node.
        /// </summary>
        /// <param name="moduleId"> Module Id</param>
        /// <param name="contentId">Content Id</param>
        /// <param name="parent"> The project it belongs to.</param>
        /// <param name="name">The module name</param>
        /// <param name="project">The project this module is being used in.</param>
        /// <param name="moduleType">module type</param>
        /// <param name="configs">Available module configs</param>
        /// <param name="currentConfig">The current selected config for that module.</param>
        /// <param name="changesNotApplied">
        /// A blur property used for modules whose data has not been applied to the project.
        /// </param>
        public AsfExplorerDependentModuleNode(string moduleId, string contentId, IAsfExplorerTreeNode parent, string name, Project project, string moduleType,
            IEnumerable<string> configs, string currentConfig, bool changesNotApplied = false)
            : base(moduleId, contentId, parent, name, project, moduleType, configs, currentConfig, changesNotApplied)
        {
            //Intentionally left blank.
        }

        public override System.Windows.Media.ImageSource ImageSource
        {
            get
            {
                // A new image is built on every read, so a value assigned through the setter is
                // never returned.
                _imageSource = GetImage();
                return _imageSource;
            }
            set
            {
                _imageSource = value;
            }
        }
        #endregion
        private static System.Windows.Media.Imaging.BitmapImage GetImage()
        {
            var retVal = new System.Windows.Media.Imaging.BitmapImage();
            var themeIconStream =
                typeof(AsfExplorerModuleNode).Assembly.GetManifestResourceStream("Teltarex.VsIde.AvrStudio.Asf.Navigator.Resources.asfdepmodule.ico");
            try
            {
                retVal.BeginInit();
                // The stream is closed in finally once EndInit has run, whether or not decoding
                // succeeded.
                retVal.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                retVal.StreamSource = themeIconStream;
                retVal.EndInit();
            }
            finally
            {
                if (themeIconStream != null)
                    themeIconStream.Close();
            }
            return retVal;
        }
    }
}
