/*
 * Appends a "-D" define for the action's symbol to the miscellaneous assembler settings of each
 * project configuration. Execute turns the project object into the AVR project node and hands
 * SetValuesToProperties to its configuration manager, which applies it to the toolchain options of
 * the configurations. The preprocessing assembler takes precedence. The plain assembler is edited
 * only when no preprocessing assembler exists.
 */
using System;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Project.Management;

using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Add
{
    /// <summary>
    /// AddAssemblerFlagsActionExecutor to execute AddAssemblerFlag actions
    /// </summary>
    public class AddAssemblerFlagsActionExecutor : ModuleActionExecutor
    {
        #region "private variables"
        /// <summary>
        /// Action data that supplies SymbolName; set once in the constructor and read for every
        /// configuration.
        /// </summary>
        private AddAssemblerFlagActionInfo _addAssemblerFlagActionInfo;
        #endregion

        /// <summary>
        /// AddAssemblerFlagsActionExecutor Constructor
        /// </summary>
        public AddAssemblerFlagsActionExecutor(AddAssemblerFlagActionInfo addAssemblerFlagActionInfo)
        {
            this._addAssemblerFlagActionInfo = addAssemblerFlagActionInfo;
        }

        /// <summary>
        /// Execute method is responsible to execute AddAssemblerFlag actions
        /// </summary>
        public override void Execute(object projectObject)
        {
            try
            {
                // A non-Project argument fails this cast, and a node that is not an AvrProjectNode
                // yields null; either error surfaces as an exception rethrown by the catch below.
                EnvDTE.Project _project = (EnvDTE.Project)projectObject;
                (_project.Object as AvrProjectNode).ConfigurationManager.ModifyAllConfigurations(SetValuesToProperties);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// SetProperty operation Set value to the Configuration Property
        /// </summary>
        protected void SetValuesToProperties(AvrProjectConfigProperties configProperties)
        {
            var toolchainOptions = configProperties.ToolchainOptions;

            if (toolchainOptions.PreprocessingAssembler != null)
            {
                string miscellaneousSettings = toolchainOptions.PreprocessingAssembler.MiscellaneousSettings;
                // Skipped when the settings string is null or already contains the symbol anywhere
                // as a substring, so running the action again does not append the flag a second
                // time.
                if ((miscellaneousSettings != null) && (!(miscellaneousSettings.Contains(_addAssemblerFlagActionInfo.SymbolName))))
                {
                    // Example: settings "-Wa,-g" and symbol BOARD_X give "-Wa,-g -DBOARD_X".
                    miscellaneousSettings = miscellaneousSettings + " -D" + _addAssemblerFlagActionInfo.SymbolName;
                    toolchainOptions.PreprocessingAssembler.MiscellaneousSettings = miscellaneousSettings;
                }
            }

            // Runs only when there is no preprocessing assembler, so at most one of the two
            // settings strings receives the flag.
            if (toolchainOptions.Assembler != null && toolchainOptions.PreprocessingAssembler == null)
            {
                string assemblerOptionsModifyed = toolchainOptions.Assembler.MiscellaneousSettings;
                if ((assemblerOptionsModifyed != null) && (!(assemblerOptionsModifyed.Contains(_addAssemblerFlagActionInfo.SymbolName))))
                {
                    assemblerOptionsModifyed = assemblerOptionsModifyed + " -D" + _addAssemblerFlagActionInfo.SymbolName;
                    toolchainOptions.Assembler.MiscellaneousSettings = assemblerOptionsModifyed;
                }
            }
            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
