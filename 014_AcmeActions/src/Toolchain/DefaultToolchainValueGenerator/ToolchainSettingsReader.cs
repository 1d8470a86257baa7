/*
 * Looks up one default compiler or linker setting in the XML that the persistor wrote. GetValue
 * reads the file anew on every call, picks the Debug or Release configuration, then passes the
 * tool id to GetCompilerValue or GetLinkerValue. These map ids from the armgcc, avr32gcc and
 * avrgcc toolchains onto the fixed keys the creator stored. Ids not listed are looked up verbatim,
 * which matches keys copied from extra properties. Any miss yields an empty string.
 */
using System.Collections.Generic;

namespace Acme.Actions.Toolchain.DefaultToolchainValueGenerator
{
    internal class ToolchainSettingsReader
    {
        private  static Serializer _serializer;

        public ToolchainSettingsReader(string filePath)
        {
            _serializer = new Serializer(filePath);
        }

        /// <summary>
        /// Returns string.Empty when the file is missing, when its Configurations is null, when no
        /// configuration has the chosen name, or when the key is absent. Only the first
        /// configuration with that name is used.
        /// </summary>
        public string GetValue(string id, string configName, string type)
        {
            ToolChainSettings toolChainSettings = _serializer.Read();
            if (toolChainSettings != null && toolChainSettings.Configurations != null)
            {
                // Only the exact name Debug is kept; every other name, such as Test or debug,
                // falls back to Release.
                string configNameToLook = configName == "Debug" ? configName : "Release";
                foreach (var config in toolChainSettings.Configurations)
                {
                    if (config.Name == configNameToLook)
                        return GetDefaultValueFromDic(config, type, id);
                }
            }
            return string.Empty;
        }

        private  static string GetDefaultValueFromDic(Configuration configuration, string type, string id)
        {
            // Only the exact type "compiler" selects the compiler map; any other value, including
            // "linker" or null, reads the linker map.
            if (type == "compiler")
                return GetCompilerValue(id, configuration.Compiler_dictionary);

            return GetLinkerValue(id, configuration.Linker_dictionary);
        }

        /// <summary>
        /// Each group of three cases maps the same setting of the three toolchains to one stored
        /// key. For example, avrgcc.linker.libraries.LibrarySearchPaths reads the key
        /// LibrarySearchPath, as the creator spells it, and might return "lib lib/extra". A missing
        /// key leaves settings empty.
        /// </summary>
        private static string GetLinkerValue(string id, Dictionary<string, string> linker_dictionary)
        {
            string settings = string.Empty;
            switch (id)
            {
                case "armgcc.linker.libraries.Libraries":
                case "avr32gcc.linker.libraries.Libraries":
                case "avrgcc.linker.libraries.Libraries":
                    if (linker_dictionary.ContainsKey("Libraries"))
                        settings = linker_dictionary["Libraries"];
                    break;
                case "armgcc.linker.libraries.LibrarySearchPaths":
                case "avr32gcc.linker.libraries.LibrarySearchPaths":
                case "avrgcc.linker.libraries.LibrarySearchPaths":
                    if (linker_dictionary.ContainsKey("LibrarySearchPath"))
                        settings = linker_dictionary["LibrarySearchPath"];
                    break;
                case "armgcc.linker.miscellaneous.LinkerFlags":
                case "avr32gcc.linker.miscellaneous.LinkerFlags":
                case "avrgcc.linker.miscellaneous.LinkerFlags":
                    if (linker_dictionary.ContainsKey("MiscellaneousSettings"))
                        settings = linker_dictionary["MiscellaneousSettings"];
                    break;
                // Unlisted ids are tried directly as keys, matching linker extra properties that
                // the creator stored under their own names.
                default:
                    if (linker_dictionary.ContainsKey(id))
                        settings = linker_dictionary[id];
                    break;
            }
            return settings;
        }

        /// <summary>
        /// Works like GetLinkerValue but for compiler ids. For instance,
        /// armgcc.compiler.symbols.DefSymbols reads SymbolDefines, and miscellaneous.OtherFlags
        /// reads MiscellaneousSettings.
        /// </summary>
        private static string GetCompilerValue(string id, Dictionary<string, string> dictionary)
        {
            string propertyValue = string.Empty;
            switch (id)
            {
                case "avr32gcc.compiler.symbols.DefSymbols":
                case "armgcc.compiler.symbols.DefSymbols":
                case "avrgcc.compiler.symbols.DefSymbols":
                    if (dictionary.ContainsKey("SymbolDefines"))
                        propertyValue = dictionary["SymbolDefines"];
                    break;
                case "armgcc.compiler.preprocessor.UndefSymbols":
                case "avr32gcc.compiler.preprocessor.UndefSymbols":
                case "avrgcc.compiler.preprocessor.UndefSymbols":
                    if (dictionary.ContainsKey("SymbolUndefines"))
                        propertyValue = dictionary["SymbolUndefines"];
                    break;
                case "armgcc.compiler.directories.IncludePaths":
                case "avr32gcc.compiler.directories.IncludePaths":
                case "avrgcc.compiler.directories.IncludePaths":
                    if (dictionary.ContainsKey("IncludePaths"))
                        propertyValue = dictionary["IncludePaths"];
                    break;
                // The case order differs here, but the three labels still cover all three
                // toolchains.
                case "armgcc.compiler.optimization.level":
                case "avrgcc.compiler.optimization.level":
                case "avr32gcc.compiler.optimization.level":
                    if (dictionary.ContainsKey("OptimizationLevel"))
                        propertyValue = dictionary["OptimizationLevel"];
                    break;
                case "armgcc.compiler.optimization.DebugLevel":
                case "avr32gcc.compiler.optimization.DebugLevel":
                case "avrgcc.compiler.optimization.DebugLevel":
                    if (dictionary.ContainsKey("DebugLevel"))
                        propertyValue = dictionary["DebugLevel"];
                    break;
                case "armgcc.compiler.warnings.WarningsAsErrors":
                case "avr32gcc.compiler.warnings.WarningsAsErrors":
                case "avrgcc.compiler.warnings.WarningsAsErrors":
                    if (dictionary.ContainsKey("WarningsAsErrors"))
                        propertyValue = dictionary["WarningsAsErrors"];
                    break;
                case "armgcc.compiler.miscellaneous.OtherFlags":
                case "avr32gcc.compiler.miscellaneous.OtherFlags":
                case "avrgcc.compiler.miscellaneous.OtherFlags":
                    if (dictionary.ContainsKey("MiscellaneousSettings"))
                        propertyValue = dictionary["MiscellaneousSettings"];
                    break;
                case "armgcc.compiler.miscellaneous.Verbose":
                case "avr32gcc.compiler.miscellaneous.Verbose":
                case "avrgcc.compiler.miscellaneous.Verbose":
                    if (dictionary.ContainsKey("Verbose"))
                        propertyValue = dictionary["Verbose"];
                    break;
                // As for the linker, unlisted ids are looked up verbatim among the compiler extra
                // properties.
                default:
                    if (dictionary.ContainsKey(id))
                        propertyValue = dictionary[id];
                    break;
            }

            return propertyValue;
        }
    }
}
