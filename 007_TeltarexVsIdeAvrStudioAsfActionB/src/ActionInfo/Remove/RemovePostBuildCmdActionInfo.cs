using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove
{
    /// <summary>
    /// Defines Remove PostBuild Cmd Action Info to remove a post build command.
    /// </summary>
    public class RemovePostBuildCmdActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the Command that needs to be removed.
        /// </summary>
        public string Command = string.Empty;

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the RemovePostBuildCmdExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // The executor is resolved from the current provider whenever this property is read.
            // Command defaults to empty rather than null.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetRemovePostBuildCmdExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The command text is inserted into the resource message as given.
                return string.Format(Resources.RemovePostBuildCommand,
                                     this.Command);
            }
        }
    }
}
