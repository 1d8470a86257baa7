/*
 * Prepends ASF-supplied pre-build and post-build commands to the build events of the matching
 * project configuration. Execute hands SetProperty to the configuration manager. SetProperty acts
 * only on the configuration whose name equals the action's ProjectConfiguration, and it uses
 * GetCommand to place the ASF command ahead of what the studio already holds. Failures are
 * rethrown wrapped in a message built from the AddPostBuildCmdOperationFailed resource.
 */
using System;
using System.Text;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Add
{
    /// <summary>
    /// AddBuildEventsActionExecutor to Execute AddBuildEvents actions
    /// </summary>
    public class AddBuildEventsActionExecutor : ModuleActionExecutor
    {
        #region "private variable"
        /// <summary>
        /// Reference to AddBuildEventsActionInfo object
        /// </summary>
        private readonly AddBuildEventsActionInfo _addBuildEventsActionInfo;
        #endregion

        /// <summary>
        /// AddBuildEventsActionExecutor Constructor
        /// </summary>
        /// <param name="addBuildEventsActionInfo">Reference to AddBuildEventsActionInfo object</param>
        public AddBuildEventsActionExecutor(AddBuildEventsActionInfo addBuildEventsActionInfo)
        {
            this._addBuildEventsActionInfo = addBuildEventsActionInfo;
        }

        /// <summary>
        /// Execute method to Execute AddBuildEvents actions
        /// </summary>
        public override void Execute(object projectObject)
        {
            try
            {
                EnvDTE.Project _project = (EnvDTE.Project)projectObject;
                (_project.Object as AvrProjectNode).ConfigurationManager.ModifyAllConfigurations(SetProperty);
            }
            catch (Exception ex)
            {

                // The new exception's message embeds the caught message and carries the caught
                // exception's InnerException.
                throw new Exception ( string.Format(Resources.AddPostBuildCmdOperationFailed,ex.Message), ex.InnerException );
            }

        }

        /// <summary>
        /// SetProperty is Responsible to Set Build Events as given in the ASF.
        /// </summary>
        private void SetProperty(AvrProjectConfigProperties avrProjectConfigProperties)
        {
            // The names must match exactly; every other configuration is left untouched.
            if (avrProjectConfigProperties.Name == _addBuildEventsActionInfo.ProjectConfiguration)
            {
                // A null or empty command from the action leaves the existing event command
                // unchanged.
                if (!String.IsNullOrEmpty(_addBuildEventsActionInfo.PostBuildCommand))
                {
                    avrProjectConfigProperties.PostBuildEventCommand = GetCommand(avrProjectConfigProperties.PostBuildEventCommand,_addBuildEventsActionInfo.PostBuildCommand);
                }

                if (!String.IsNullOrEmpty(_addBuildEventsActionInfo.PreBuildCommand))
                {
                    avrProjectConfigProperties.PreBuildEventCommand = GetCommand(avrProjectConfigProperties.PreBuildEventCommand, _addBuildEventsActionInfo.PreBuildCommand);
                }
            }
        }
        /// <summary>
        /// Builds the ASF command, a line break, then the existing command and a trailing line
        /// break. Example: ASF "make hex" with existing "echo done" gives "make hex", newline,
        /// "echo done", newline. A null existing command leaves only the ASF command followed by
        /// two line breaks.
        /// </summary>
        private string GetCommand(string commandFromStudio, string commandFromAsf)
        {
            StringBuilder prebuildCommand = new StringBuilder(commandFromAsf);
            prebuildCommand.AppendLine();
            prebuildCommand.AppendLine(commandFromStudio);
            return prebuildCommand.ToString();
        }
    }
}
