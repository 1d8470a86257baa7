using System.Collections.Generic;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using EnvDTE;
using Teltarex.VsIde.AvrStudio.Project.Management;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.PostProjectAction
{
    /// <summary>
    /// This class implementes the post project action used for module selection.
    /// </summary>
    public class PostProjectUpdateSam4lSymbol : PostProjectActions
    {
        /// <summary>
        /// Kept so PatchToolChain can reach the project without going through the base class.
        /// </summary>
        private readonly EnvDTE.Project _project;

        public PostProjectUpdateSam4lSymbol(EnvDTE.Project project, PostProjectActionState postProjectActionState)
            : base(project, postProjectActionState)
        {
            _project = project;
        }

        /// <summary>
        /// Execute the sam4l compiler symbol switch action.
        /// </summary>
        public override void Execute()
        {
            PatchToolChain();
        }

        /// <summary>
        ///  Add the device specific symbol.
        /// </summary>
        private void PatchToolChain()
        {
            var projectNode = _project.Object as AvrProjectNode;
            if (null != projectNode)
            {
                // Any other action type leaves the symbols unchanged.
                switch (PostProjectActionState.ActionType)
                {
                    // Add the device specific symbol.
                    case ModuleSelectionActionType.Add:
                        projectNode.ConfigurationManager.ModifyAllConfigurations(AddCompilerSymbol);
                        break;

                    // Remove the device specific symbol.
                    case ModuleSelectionActionType.Remove:
                        projectNode.ConfigurationManager.ModifyAllConfigurations(RemoveCompilerSymbol);
                        break;
                }
            }
        }

        /// <summary>
        /// Add the device specific compiler symbol.
        /// </summary>
        /// <param name="configProperties"></param>
        private void AddCompilerSymbol(AvrProjectConfigProperties configProperties)
        {
            var toolchainOptions = configProperties.ToolchainOptions;
            IList<string> compilerSymbols = toolchainOptions.CCompiler.SymbolDefines;

            // Updating the macro based on the device name
            var symbol = string.Format("__{0}__", DeviceName).ToUpper();
            // Checked first so repeated Add actions never duplicate the define.
            if (compilerSymbols.Contains(symbol))
            {
                return;
            }

            compilerSymbols.Add(symbol);

            // The list is assigned back and the options reassigned so the configuration stores the
            // edited symbols.
            toolchainOptions.CCompiler.SymbolDefines = compilerSymbols;

            configProperties.ToolchainOptions = toolchainOptions;
        }

        /// <summary>
        /// Remove the device specific compiler symbol.
        /// </summary>
        /// <param name="configProperties"></param>
        private void RemoveCompilerSymbol(AvrProjectConfigProperties configProperties)
        {
            var toolchainOptions = configProperties.ToolchainOptions;
            IList<string> compilerSymbols = toolchainOptions.CCompiler.SymbolDefines;

            // Removing the device name based symbol
            var symbol = string.Format("__{0}__", DeviceName).ToUpper();
            // Nothing is written back when the symbol is absent.
            if (!compilerSymbols.Contains(symbol))
            {
                return;
            }

            compilerSymbols.Remove(symbol);

            toolchainOptions.CCompiler.SymbolDefines = compilerSymbols;

            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
