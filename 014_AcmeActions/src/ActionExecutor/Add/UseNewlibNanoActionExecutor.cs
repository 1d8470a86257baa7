/*
 * Turns on the UseNewlibNano linker property by passing SetUseNewlibNano as the callback to the
 * configuration manager's ModifyAllConfigurations. Any exception is rethrown as a plain Exception
 * with a prefixed message.
 */
using Acme.Actions.ActionInfo.Add;
using EnvDTE;
using System;
using System.Collections.Generic;

namespace Acme.Actions.ActionExecutor.Add
{
    public class UseNewlibNanoActionExecutor : ComponentActionExecutor
    {
        private UseNewlibActionInfo _useNewlibActionInfo;

        public UseNewlibNanoActionExecutor(UseNewlibActionInfo useNewlibActionInfo)
        {
            _useNewlibActionInfo = useNewlibActionInfo;
        }

        public override void Execute(object projectObject)
        {
            try
            {
                dynamic project = ((Project)projectObject).Object;
                project.ConfigurationManager.ModifyAllConfigurations(new Action<object>(SetUseNewlibNano));
            }
            catch (Exception e)
            {
                var message = "Failed to set linker option 'UseNewlibNano' " + e.Message;
                throw new Exception(message);
            }
        }

        private void SetUseNewlibNano(dynamic configProperties)
        {
            dynamic toolchainOptions = configProperties.ToolchainOptions;
            // If the linker options are not of this type, the cast gives null and the setting is
            // skipped, but the options are still written back below.
            var linkerOptions = toolchainOptions.Linker as Teltarex.Studio.Extensibility.Toolchain.LinkerOptions;
            if (linkerOptions != null)
            {
                // The property value is stored as a one-item string list holding "True", not as a
                // bool.
                linkerOptions.OtherProperties["armgcc.linker.general.UseNewlibNano"] = new List<string> { "True" };
            }
            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
