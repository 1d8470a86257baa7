/*
 * Specializes toolchain modification for removal. It passes its action info to the base
 * ToolchainModifyActionExecutor and overrides both factory methods, so compiler and linker
 * settings go to RemoveCompilerConfiguration and RemoveLinkerConfiguration. Both are built from
 * the same dynamic toolchain options object.
 */
using Acme.Actions.ActionExecutor.Remove.Toolchain;
using Acme.Actions.ActionInfo.Remove;
using Acme.Actions.Toolchain;

namespace Acme.Actions.ActionExecutor.Remove.ToolchainUpdater
{
    public class RemoveToolchainActionExecutor : ToolchainModifyActionExecutor
    {
        private RemoveToolchainActionInfo _removeToolchainActionInfo;
        public RemoveToolchainActionExecutor(RemoveToolchainActionInfo removeToolchainActionInfo)
            : base(removeToolchainActionInfo)
        {
            _removeToolchainActionInfo = removeToolchainActionInfo;
        }

        protected override CompilerConfigModifier GetCompilerConfigModifier(dynamic toolchainOptions)
        {
            return new RemoveCompilerConfiguration(toolchainOptions);
        }

        protected override LinkerConfigModifier GetLinkerConfigModifier(dynamic toolchainOptions)
        {
            return new RemoveLinkerConfiguration(toolchainOptions);
        }
    }
}
