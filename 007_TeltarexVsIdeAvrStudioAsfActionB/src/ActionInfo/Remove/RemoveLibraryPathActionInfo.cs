using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove
{
    /// <summary>
    /// Defines Remove Library Path Action Info to remove a library path.
    /// </summary>
    public class RemoveLibraryPathActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the LibraryFolderPath that is to be removed.
        /// </summary>
        public string LibraryFolderPath { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the RemoveLibraryPathExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // This action has no filter override, so the null filter from the base class applies.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetRemoveLibraryPathExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The folder path is shown exactly as stored.
                return string.Format(Resources.RemoveLibraryPathOperationActionElementDescription,
                                     this.LibraryFolderPath);
            }
        }
    }
}
