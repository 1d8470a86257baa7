/*
 * Adds a set of floating-point compiler flags to the C compiler's miscellaneous options in every
 * build configuration of a project. Execute hands AddMiscOptionsForFloatingSupport to the
 * project's configuration manager, which calls it once per configuration. The callback edits that
 * configuration's toolchain options and writes them back.
 */
using Acme.Actions.ActionInfo.Add;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using EnvDTE;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Acme.Actions.ActionExecutor.Add
{
    public class AddFloatSupportActionExecutor : ComponentActionExecutor
    {
        private AddFloatSupportActionInfo _addFloatsupportActionInfo;

        public AddFloatSupportActionExecutor(AddFloatSupportActionInfo useNewlibActionInfo)
        {
            _addFloatsupportActionInfo = useNewlibActionInfo;
        }

        public override void Execute(Object projectObject)
        {
            try
            {
                dynamic projectHandle = ((Project)projectObject).Object;
                // ModifyAllConfigurations is called on the dynamic object behind the project, so a
                // missing member only fails at run time and ends up in the catch below.
                projectHandle.ConfigurationManager.ModifyAllConfigurations(new Action<object>(AddMiscOptionsForFloatingSupport));
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to set linker option 'UseNewlibNano' " + ex.Message);
            }
        }

        private void AddMiscOptionsForFloatingSupport(dynamic configProperties)
        {
            dynamic toolChainOptions = configProperties.ToolchainOptions;
            var compilerOptions = toolChainOptions.CCompiler as CompilerOptions;
            var miscellaneousOtherFlags = new List<string>();

            // All three flags go in as one list entry, so the duplicate check below compares this
            // whole string rather than each flag separately.
            miscellaneousOtherFlags.Add("-std=gnu99 -mfloat-abi=softfp -mfpu=fpv4-sp-d16");
            // Creates the OtherFlags entry when it is absent, so the lookups below cannot fail on
            // a missing key.
            if (!compilerOptions.OtherProperties.ContainsKey("armgcc.compiler.miscellaneous.OtherFlags"))
                compilerOptions.OtherProperties["armgcc.compiler.miscellaneous.OtherFlags"] = new List<string>();

            miscellaneousOtherFlags.ForEach(miscellaneousOtherFlag =>
            {
                // The check ignores case, so an existing entry differing only in case is left as
                // is; a new entry is inserted at the front of the list.
                if (!compilerOptions.OtherProperties["armgcc.compiler.miscellaneous.OtherFlags"].Contains(miscellaneousOtherFlag, StringComparer.InvariantCultureIgnoreCase))
                    compilerOptions.OtherProperties["armgcc.compiler.miscellaneous.OtherFlags"].Insert(0, miscellaneousOtherFlag);
            });
            // Writes the edited options back to the configuration.
            configProperties.ToolchainOptions = toolChainOptions;
        }
    }
}
