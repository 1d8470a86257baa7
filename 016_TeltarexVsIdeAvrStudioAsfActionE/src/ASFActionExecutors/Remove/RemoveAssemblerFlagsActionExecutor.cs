/*
 * Removes a "-D" symbol flag from the miscellaneous settings string of the assembler options in
 * every build configuration. Execute passes SetValuesToProperties to ModifyAllConfigurations. That
 * callback edits the preprocessing assembler settings when that section exists and falls back to
 * the plain assembler section only when it does not. A settings string is changed only if it
 * contains the symbol name.
 */
using System;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Remove
{
    using Project = EnvDTE.Project;

    public class RemoveAssemblerFlagsActionExecutor : ModuleActionExecutor
    {
        private RemoveAssemblerFlagActionInfo _removeAssemblerFlagActionInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveAssemblerFlagsActionExecutor" /> class.
        /// </summary>
        /// <param name="removeAssemblerFlagActionInfo">Set remove assembler Flag ActionInfo object.</param>
        public RemoveAssemblerFlagsActionExecutor(RemoveAssemblerFlagActionInfo removeAssemblerFlagActionInfo)
        {
            _removeAssemblerFlagActionInfo = removeAssemblerFlagActionInfo;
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
                // The edit runs on every configuration; this executor does not pick a subset.
                project.ConfigurationManager.ModifyAllConfigurations(SetValuesToProperties);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Reads the options, edits at most one of the two assembler sections, and writes the
        /// options back at the end.
        /// </summary>
        protected void SetValuesToProperties(AvrProjectConfigProperties configProperties)
        {
            var toolchainOptions = configProperties.ToolchainOptions;
            if (toolchainOptions.PreprocessingAssembler != null)
            {
                var previousValue = toolchainOptions.PreprocessingAssembler.MiscellaneousSettings;
                // The containment test uses the bare symbol name, but the replacements below act
                // only on text of the form " -D" plus the name, or that form at the very start.
                if (previousValue != null && previousValue.Contains(_removeAssemblerFlagActionInfo.SymbolName))
                {
                    // The flag is removed with its leading space: for "-x -DFOO" and symbol FOO the
                    // result is "-x". A flag at the very start, with no leading space, is removed
                    // with the space after it.
                    previousValue = previousValue.Replace(" -D" + _removeAssemblerFlagActionInfo.SymbolName, "");
                    // Worked case for the symbol FOO: "-DFOO" has 5 characters, so Substring(5)
                    // turns "-DFOO -x" into " -x", which TrimStart makes "-x". A string that is
                    // exactly "-DFOO" becomes empty.
                    if (previousValue == "-D" + _removeAssemblerFlagActionInfo.SymbolName
                        || previousValue.StartsWith("-D" + _removeAssemblerFlagActionInfo.SymbolName + " ", StringComparison.Ordinal))
                        previousValue = previousValue.Substring(("-D" + _removeAssemblerFlagActionInfo.SymbolName).Length).TrimStart();
                    toolchainOptions.PreprocessingAssembler.MiscellaneousSettings = previousValue;
                }
            }
            // The plain assembler section is edited only when there is no preprocessing assembler
            // section, so each configuration has at most one of the two sections changed.
            if (toolchainOptions.Assembler != null && toolchainOptions.PreprocessingAssembler == null)
            {
                var previousValue = toolchainOptions.Assembler.MiscellaneousSettings;
                if (previousValue != null && previousValue.Contains(_removeAssemblerFlagActionInfo.SymbolName))
                {
                    previousValue = previousValue.Replace(" -D" + _removeAssemblerFlagActionInfo.SymbolName, "");
                    if (previousValue == "-D" + _removeAssemblerFlagActionInfo.SymbolName
                        || previousValue.StartsWith("-D" + _removeAssemblerFlagActionInfo.SymbolName + " ", StringComparison.Ordinal))
                        previousValue = previousValue.Substring(("-D" + _removeAssemblerFlagActionInfo.SymbolName).Length).TrimStart();
                    toolchainOptions.Assembler.MiscellaneousSettings = previousValue;
                }
            }
            // Hands the edited options back through the ToolchainOptions setter, the same
            // read-modify-write pattern that every executor in these files uses.
            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
