/*
 * Gives the base ToolchainModifyActionExecutor the add variants of the compiler and linker
 * configuration modifiers, each built over the toolchain options object it is handed.
 */
using Acme.Actions.ActionExecutor.Add.Toolchain;
using Acme.Actions.ActionInfo.Add;
using Acme.Actions.Toolchain;

namespace Acme.Actions.ActionExecutor.Add.ToolchainUpdater
{
    public class AddToolchainActionExecutor : ToolchainModifyActionExecutor
    {
        private AddToolchainActionInfo _addToolchainActionInfo;

        public AddToolchainActionExecutor(AddToolchainActionInfo addToolchainActionInfo)
            : base(addToolchainActionInfo)
        {
            _addToolchainActionInfo = addToolchainActionInfo;
        }

        /// <summary>
        /// Returns a new modifier on each call, wrapping only the options passed in.
        /// </summary>
        protected override CompilerConfigModifier GetCompilerConfigModifier(dynamic toolchainOptions)
        {
            return new AddCompilerConfiguration(toolchainOptions);
        }

        protected override LinkerConfigModifier GetLinkerConfigModifier(dynamic toolchainOptions)
        {
            return new AddLinkerConfiguration(toolchainOptions);
        }
    }
}
