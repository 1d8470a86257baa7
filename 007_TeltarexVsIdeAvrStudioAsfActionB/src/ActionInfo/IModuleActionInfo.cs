using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo
{
    /// <summary>
    /// all actions have to implement this interface
    /// </summary>
    public interface IModuleActionInfo
    {
        /// <summary>
        /// IncludeExecutor has the logic for executing include action
        /// </summary>
        IModuleActionExecutor ActionExecutor { get; }

        /// <summary>
        /// Filter has the logic whether a given operation should be included or not
        /// </summary>
        IModuleActionFilter ActionFilter { get; }

        /// <summary>
        /// Defines the informational message which can be shown to user before the output window gets populated.
        /// eg - Adding include paths.
        /// </summary>
        string ActionDescription { get; }

        /// <summary>
        /// Defines the post event log message that need to be populated in the output window after execution of the wizard.
        /// </summary>
        ModuleActionLogInfo Log { get; set; }
    }
    /// <summary>
    /// Specifies log status for the operation performed
    /// </summary>
    public enum LogStatus
    {
        /// <summary>
        /// Operation has been canceled by the user
        /// </summary>
        CANCEL,
        /// <summary>
        /// Some ERROR occured while peroforming the operation
        /// </summary>
        ERROR,
        /// <summary>
        /// Information on the log
        /// </summary>
        INFO,
        /// <summary>
        /// Operation was successfully completed
        /// </summary>
        SUCCESS,
        /// <summary>
        /// WARNING during operation is notified
        /// </summary>
        WARNING
    }

    /// <summary>
    /// operation ignore setttings can apply to given operation for Debug or Release all
    /// </summary>
    public enum ProjectConfiguration
    {
        /// <summary>
        /// Debug or Release limits an ignore setting to that configuration, while All applies it to
        /// both.
        /// </summary>
        Debug,
        Release,
        All
    }
}
