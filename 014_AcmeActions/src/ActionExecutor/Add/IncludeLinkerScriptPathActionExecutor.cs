/*
 * Puts one linker script path into the linker's miscellaneous settings of the project
 * configurations. Execute passes UpdateLinkerScriptProperties as the callback to the configuration
 * manager's ModifyAllConfigurations. For each configuration's properties, the callback strips any
 * earlier script path and then adds the path from the action info.
 */
using Acme.Actions.ActionInfo.Add;
using Acme.Actions.Toolchain;
using EnvDTE;
using System;

namespace Acme.Actions.ActionExecutor.Add
{
    public class IncludeLinkerScriptPathActionExecutor : ComponentActionExecutor
    {
        private IncludeLinkerScriptPathInfo _actionInfo;

        public IncludeLinkerScriptPathActionExecutor(IncludeLinkerScriptPathInfo _useNewMiscPropActionInfo)
        {
            _actionInfo = _useNewMiscPropActionInfo;
        }

        public override void Execute(object projectObject)
        {
            try
            {
                dynamic project = ((Project)projectObject).Object;
                project.ConfigurationManager.ModifyAllConfigurations(new Action<object>(UpdateLinkerScriptProperties));
            }
            catch (Exception e)
            {
                var message = "Failed to load toolchain settings." + e.Message;
                // Wraps any failure in a new plain Exception. The original message is appended
                // with no separator, and the original exception is not kept as the inner
                // exception.
                throw new Exception(message);
            }
        }

        public void UpdateLinkerScriptProperties(dynamic configProperties)
        {
            dynamic toolchainOptions = configProperties.ToolchainOptions;
            // The cast gives null when the linker options are not of this type, and then the
            // settings are left unchanged.
            var linkerOptions = toolchainOptions.Linker as Teltarex.Studio.Extensibility.Toolchain.LinkerOptions;

            var linkerScriptPath = _actionInfo.FilePath;

            if (linkerOptions != null && linkerScriptPath != null)
            {
                // Remove any existing linkerscriptpath
                linkerOptions.MiscellaneousSettings = ToolchainUtilities.RemoveExistingLinkerscriptpath(linkerOptions.MiscellaneousSettings);
                // After removal, settings of zero or one character are replaced by the path. For
                // example, "-s" becomes "-s script.ld", while "" becomes "script.ld".
                if (linkerOptions.MiscellaneousSettings.Length > 1)
                {
                    linkerOptions.MiscellaneousSettings = linkerOptions.MiscellaneousSettings + " " + linkerScriptPath;
                }
                else
                {
                    linkerOptions.MiscellaneousSettings = linkerScriptPath;
                }
            }

            // The options object is assigned back to the configuration even when nothing was
            // changed.
            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
