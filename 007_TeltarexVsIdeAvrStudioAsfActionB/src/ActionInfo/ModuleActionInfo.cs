/*
 * Abstract base for action records: each subclass supplies the executor that carries out the
 * action and a description for it. By default no filter is supplied, and each instance carries its
 * own result log and an optional distribution.
 */
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;


namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo
{
    public class ModuleActionLogInfo
    {
        public LogStatus Status ;
        public string StatusDescription;
    }
    /// <summary>
    /// This abstract class defines module actioin info
    /// </summary>
    public abstract class ModuleActionInfo : IModuleActionInfo
    {
        public abstract IModuleActionExecutor ActionExecutor { get; }

        public abstract string ActionDescription { get; }

        /// <summary>
        /// Returns null unless a subclass overrides it.
        /// </summary>
        public virtual IModuleActionFilter ActionFilter { get { return null; } }

        /// <summary>
        /// A new log starts at SUCCESS with an empty description, so the action reads as successful
        /// until its log is changed or replaced.
        /// </summary>
        private ModuleActionLogInfo _log = new ModuleActionLogInfo{ Status = LogStatus.SUCCESS, StatusDescription = string.Empty};
        public virtual ModuleActionLogInfo Log { get { return _log; } set { _log = value;} }

        public virtual AsfDistribution Distribution {get; set;}
    }
}
