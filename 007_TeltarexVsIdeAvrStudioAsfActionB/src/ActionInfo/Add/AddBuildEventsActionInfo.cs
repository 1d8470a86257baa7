namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add
{
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties;

    /// <scope>Public</scope>
    /// <summary>
    /// Defines AddBuildEvents ActionInfo to add pre build and post build commands.
    /// </summary>
    public class AddBuildEventsActionInfo : ModuleActionInfo
    {
        /// <scope>Public</scope>
        /// <summary>
        /// Initializes a new instance of the AddBuildEventsActionInfo class.
        /// </summary>
        public AddBuildEventsActionInfo()
        {
            // Both commands start empty rather than null, so the description concatenation never
            // sees null from the defaults.
            this.PreBuildCommand = string.Empty;
            this.PostBuildCommand = string.Empty;
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the PrebuildCommand to be added.
        /// </summary>
        public string PreBuildCommand { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the PostBuildCommand that needs to be added.
        /// </summary>
        public string PostBuildCommand { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets or sets the ProjectConfiguration
        /// </summary>
        public string ProjectConfiguration { get; set; }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the AddPostBuildCmdExecutor.
        /// </summary>
        public override global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors.IModuleActionExecutor ActionExecutor
        {
            // One executor handles both the pre-build and the post-build commands.
            get { return AppBuilderContext.CurrentProvider.ActionExecutors.GetAddPostBuildCmdExecutor(this); }
        }

        /// <scope>Public</scope>
        /// <summary>
        /// Gets the action description.
        /// </summary>
        public override string ActionDescription
        {
            get
            {
                // Both commands are joined with a space. For example, "a" and "b" give "a b", and
                // with both empty the result is a single space.
                return string.Format(Resources.AddPostBuildCommand,
                                     this.PreBuildCommand + " " + this.PostBuildCommand);
            }
        }
    }

}
