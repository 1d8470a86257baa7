/*
 * Collects the compiler and linker options of a project's configurations into a ToolChainSettings
 * object, all during construction. The constructor reaches the project's configuration manager
 * through dynamic calls and hands it GetConfigurations as a callback. Each configuration the
 * manager passes in is flattened into two string dictionaries and appended as one Configuration.
 * List options are joined with single spaces, so the result is ready for the persistor to write
 * and the reader to look up.
 */
using Acme.Utils;
using Teltarex.Studio.Extensibility.Toolchain;
using EnvDTE;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Acme.Actions.Toolchain.DefaultToolchainValueGenerator
{
    internal class ToolchainSettingsCreator
    {
        public ToolChainSettings ToolChainSettings { get; private set; }

        /// <summary>
        /// The list is created before ModifyAllConfigurations runs, because the callback appends to
        /// it.
        /// </summary>
        public ToolchainSettingsCreator(IAcmeProject project)
        {
            dynamic configurationList = project.Project.Object;
            ToolChainSettings = new ToolChainSettings();
            ToolChainSettings.Configurations = new List<Configuration>();

            dynamic configurationManager = configurationList.ConfigurationManager;
            configurationManager.ModifyAllConfigurations(new Action<object>(GetConfigurations));
        }

        /// <summary>
        /// The configuration manager calls this for each configuration. Because configuration is
        /// dynamic, Name and ToolchainOptions are resolved at run time. CCompiler and Linker must
        /// be CCompilerOptions and LinkerOptions, since the as casts yield null otherwise.
        /// </summary>
        private void GetConfigurations(dynamic configuration)
        {
            Dictionary<string, string> compilerDictionary = new Dictionary<string, string>();
            Dictionary<string, string> linkerDictionary = new Dictionary<string, string>();

            var toolchainOptions = configuration.ToolchainOptions;

            var ccompilerOptions = toolchainOptions.CCompiler as CCompilerOptions;
            var linkerOptions = toolchainOptions.Linker as LinkerOptions;

            AddToCompilerDictionary(compilerDictionary, ccompilerOptions);
            AddToLinkerDictionary(linkerDictionary, linkerOptions);

            Configuration configurationSettings = new Configuration(compilerDictionary, linkerDictionary, configuration.Name);

            this.ToolChainSettings.Configurations.Add(configurationSettings);
        }

        /// <summary>
        /// Lists become one space-separated string; for example, libraries m and c become "m c".
        /// The keys Libraries, LibrarySearchPath and MiscellaneousSettings are the ones the reader
        /// maps tool ids back to.
        /// </summary>
        private void AddToLinkerDictionary(Dictionary<string, string> linkerDictionary, LinkerOptions linkerOptions)
        {
            linkerDictionary.Add("Libraries", string.Join(" ", linkerOptions.Libraries.ToArray()));
            linkerDictionary.Add("LibrarySearchPath", string.Join(" ", linkerOptions.LibrarySearchPaths.ToArray()));
            linkerDictionary.Add("MiscellaneousSettings", linkerOptions.MiscellaneousSettings);
            AddOtherPropertiestoDic(linkerOptions.OtherProperties, linkerDictionary);
        }

        /// <summary>
        /// Copies every extra property under its own key, joining its values with spaces.
        /// Dictionary.Add throws on a duplicate key, so an extra property named like one of the
        /// fixed keys stops the collection.
        /// </summary>
        private void AddOtherPropertiestoDic(IDictionary<string, IList<string>> otherProperties, Dictionary<string, string> dictionary)
        {
            foreach (var item in otherProperties.Keys)
            {
                dictionary.Add(item, string.Join(" ", otherProperties[item].ToArray()));
            }
        }

        /// <summary>
        /// Fills the fixed compiler keys first and then the extra properties; the reader's compiler
        /// lookup relies on these exact key names.
        /// </summary>
        private void AddToCompilerDictionary(Dictionary<string, string> compilerDictionary, CCompilerOptions compilerOptions)
        {
            compilerDictionary.Add("DebugLevel", compilerOptions.DebugLevel);
            compilerDictionary.Add("IncludePaths", string.Join(" ", compilerOptions.IncludePaths.ToArray()));
            compilerDictionary.Add("MiscellaneousSettings", compilerOptions.MiscellaneousSettings);
            compilerDictionary.Add("OptimizationLevel", compilerOptions.OptimizationLevel);
            compilerDictionary.Add("SymbolDefines", string.Join(" ", compilerOptions.SymbolDefines.ToArray()));
            compilerDictionary.Add("SymbolUndefines", string.Join(" ", compilerOptions.SymbolUndefines.ToArray()));
            compilerDictionary.Add("Verbose", compilerOptions.Verbose.ToString());
            compilerDictionary.Add("WarningsAsErrors", compilerOptions.WarningsAsErrors.ToString());
            AddOtherPropertiestoDic(compilerOptions.OtherProperties, compilerDictionary);
        }
    }
}
