using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add
{
    /// <summary>
    /// Defines AddLibrary Action Info to add a library path.
    /// </summary>
    public class AddLibraryPathActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the LibraryFolderPath to be added.
        /// </summary>
        public string LibraryFolderPath { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the AddLibraryPathExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // No filter is overridden here, so a library path is added without a filter.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetAddLibraryPathExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The folder path is shown as stored.
                return string.Format(Resources.AddLibraryPathOperationActionElementDescription,
                                     this.LibraryFolderPath);
            }
        }
    }
}
