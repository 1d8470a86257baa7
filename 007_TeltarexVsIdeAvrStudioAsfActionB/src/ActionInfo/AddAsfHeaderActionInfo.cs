namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo
{
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;

    /// <scope>Public</scope>
    /// <summary>
    /// Defines Action Info to add asf.h  to the project.
    /// </summary>
    public class AddAsfHeaderActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets asf header content.
        /// </summary>
        public string AsfHeaderContent { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the AddAsfHeaderActionExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // The executor is fetched from whichever provider is current at the time of the call,
            // not when this info was built. With no provider set this throws.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetAddAsfHeaderActionExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // The description is a fixed English string and is not taken from the resources.
                return "Addition of asf.h that is generated to project";
            }
        }
    }
}
