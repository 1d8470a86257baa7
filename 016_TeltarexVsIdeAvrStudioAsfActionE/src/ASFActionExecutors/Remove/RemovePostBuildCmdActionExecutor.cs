using System;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Remove
{
    using Project = EnvDTE.Project;

    /// <summary>
    /// Clears the post-build command for the whole project by setting PostBuildEvent to an empty
    /// string.
    /// </summary>
    public class RemovePostBuildCmdActionExecutor : ModuleActionExecutor
    {
        private readonly RemovePostBuildCmdActionInfo _addPostBuildCmdActionInfo;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RemovePostBuildCmdActionExecutor" /> class.
        /// </summary>
        /// <param name="addPostBuildCmdActionInfo">Set post build CMD ActionInfo object.</param>
        public RemovePostBuildCmdActionExecutor(RemovePostBuildCmdActionInfo addPostBuildCmdActionInfo)
        {
            _addPostBuildCmdActionInfo = addPostBuildCmdActionInfo;
        }

        /// <summary>
        /// Performs the remove operation specified in ActionInfo.
        /// </summary>
        /// <param name="projectObject">The project object.</param>
        public override void Execute(object projectObject)
        {
            try
            {
                var project = ((Project)projectObject).Object as AvrProjectNode;
                // The action info is not read here; the command is always set to empty whatever it
                // held before.
                project.SetProjectProperty("PostBuildEvent", string.Empty);
            }
            catch (Exception exception)
            {
                throw new Exception(string.Format(Resources.AddPostBuildCmdOperationFailed, exception.Message), exception.InnerException);
            }
        }
    }
}
