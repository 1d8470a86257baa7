/*
 * Strips a linker script path out of the linker's miscellaneous settings in every configuration of
 * a project. Execute treats the project's automation object dynamically and passes
 * ModificationLinkerPath to ModifyAllConfigurations, which runs it for each configuration.
 * Failures are rethrown as a plain Exception that starts with the fixed load-failure text.
 */
using Acme.Actions.ActionInfo.Remove;
using Teltarex.Studio.Extensibility.Toolchain;
using EnvDTE;
using System;
namespace Acme.Actions.ActionExecutor.Remove
{
    class RemoveLinkerPathActionExecutor : ComponentActionExecutor
    {
        private RemoveLinkerScriptPathActionInfo _removeLinkerScriptActionInfo;
        public RemoveLinkerPathActionExecutor(RemoveLinkerScriptPathActionInfo removeLinkerScriptActionInfo)
        {
            _removeLinkerScriptActionInfo = removeLinkerScriptActionInfo;
        }
        public override void Execute(object projectObject)
        {
            try
            {
                var projectObj = (Project)projectObject;
                dynamic projectConfigMgr = projectObj.Object;
                // Members here are resolved at runtime, so if ConfigurationManager or
                // ModifyAllConfigurations is missing, the error only shows up when this line runs
                // and is caught below.
                projectConfigMgr.ConfigurationManager.ModifyAllConfigurations(new Action<object>(ModificationLinkerPath));
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to load toolchain settings." + ex.Message);
            }
        }
        private void ModificationLinkerPath(dynamic configProperties)
        {
            var toolchainOpts =    configProperties.ToolchainOptions;
            var linkerOpts    =    toolchainOpts.Linker;
            var liknerFile    =   _removeLinkerScriptActionInfo.FilePath;
            var linkerOptions = linkerOpts as LinkerOptions;
            if (linkerOptions.MiscellaneousSettings != null)
            {
                // This removes every occurrence of the path text and leaves the flags around it,
                // so "-T a.ld -Wl,x" with FilePath "a.ld" becomes "-T  -Wl,x".
                linkerOptions.MiscellaneousSettings = linkerOptions.MiscellaneousSettings.ToString().Replace(liknerFile, "");
            }
           // Writes the edited options object back onto the configuration once the linker change
           // is made.
           configProperties.ToolchainOptions = toolchainOpts;
        }
    }
}
