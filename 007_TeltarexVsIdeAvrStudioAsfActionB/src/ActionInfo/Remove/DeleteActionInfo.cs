using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove
{
    /// <summary>
    /// Defines Delete Action Info for delete action. 
    /// </summary>
    public class DeleteActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the path to be deleted.
        /// </summary>
        public string Path { get; set; }
        
        /// <scope>Public</scope>
        /// <summary>
        ///Gets or sets whether to report an error if the file is not found.
        /// </summary>
        public bool ReportErrorIfFileNotFound { get; set; }
        
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets whether the file to delete is a folder or a file.
        /// </summary>
        public bool IsFolder { get; set; }
        
        /// <scope>Public</scope>
        /// <summary>
        /// Initialises the DeleteActionInfo class.
        /// </summary>
        public DeleteActionInfo()
        {
            // By default a missing target counts as an error. Callers that remove optional files
            // should clear this flag.
            ReportErrorIfFileNotFound = true;
            // The path is treated as a file unless IsFolder is set.
            IsFolder = false;
        }
        
        /// <scope>Public</scope>
        /// <summary>
        /// Gets the DeleteActionExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // Both the executor and the filter come from the current provider, so one must be set
            // before either is read.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetDeleteFileExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The path goes into the message as given, so a null path gives an empty
                // placeholder.
                return string.Format(Resources.DeleteOperationActionElementDescription,
                                     this.Path);
            }
        }
        
        /// <scope>Public</scope>
        /// <summary>
        /// Gets the DeleteFileFilter.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters.IModuleActionFilter ActionFilter
        {
            get { return AppBuilderContext.CurrentProvider.ActionFilters.GetDeleteFileFilter(this); }
        }
    }
}
