/*
 * Fills a caller-supplied map of Studio-style option IDs with values read from a dynamic toolchain
 * options object. The compiler and linker methods each snapshot the map's keys and overwrite every
 * entry. For each key, a switch picks either a dedicated field of the compiler or linker options
 * or a lookup in its OtherProperties by the same ID. Keys that none of the cases match go to a
 * shared fallback, which tries the tool's OtherProperties, then the toolchain's CommonOptions, and
 * otherwise yields an empty string. Both methods return the same dictionary instance they were
 * given, now changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Acme.Actions.Toolchain.EnvConfig
{
    class StudioToolchainSettingsGetter
    {
        internal static Dictionary<string, string> GetStudioValueOfCompiler(Dictionary<string, string> dictionary, dynamic toolchainOptions)
        {
            dynamic compilerOptions = toolchainOptions.CCompiler;

            // Loops over a copy of the keys, so the live key collection is not enumerated while
            // values are being assigned.
            List<string> idKeys = new List<string>(dictionary.Keys);
            foreach (string idKey in idKeys)
            {
                switch (idKey)
                {
                    // The arm, avr32 and avr variants of an option share one case, so all three
                    // are read from the same field.
                    case "avr32gcc.compiler.symbols.DefSymbols":
                    case "armgcc.compiler.symbols.DefSymbols":
                    case "avrgcc.compiler.symbols.DefSymbols":
                        // Defined symbols are joined with a space, while list options below use a
                        // comma; for example, ["F_CPU=8000000", "DEBUG"] gives "F_CPU=8000000
                        // DEBUG".
                        dictionary[idKey] = String.Join(" ", compilerOptions.SymbolDefines.ToArray()); 
                        break;

                    case "armgcc.compiler.preprocessor.UndefSymbols":
                    case "avr32gcc.compiler.preprocessor.UndefSymbols":
                    case "avrgcc.compiler.preprocessor.UndefSymbols":
                        dictionary[idKey] = String.Join(",", compilerOptions.SymbolUndefines.ToArray());
                        break;

                    case "armgcc.compiler.directories.IncludePaths":
                    case "avr32gcc.compiler.directories.IncludePaths":
                    case "avrgcc.compiler.directories.IncludePaths":
                        dictionary[idKey] = String.Join(",", compilerOptions.IncludePaths.ToArray());
                        break;

                    case "armgcc.compiler.optimization.level":
                    case "avrgcc.compiler.optimization.level":
                    case "avr32gcc.compiler.optimization.level":
                        // Assigned directly without ToString, so the dynamic value must convert to
                        // string at run time or the assignment fails.
                        dictionary[idKey] = compilerOptions.OptimizationLevel;
                        break;

                    case "armgcc.compiler.optimization.DebugLevel":
                    case "avr32gcc.compiler.optimization.DebugLevel":
                    case "avrgcc.compiler.optimization.DebugLevel":
                        dictionary[idKey] = compilerOptions.DebugLevel;
                        break;

                    case "armgcc.compiler.warnings.WarningsAsErrors":
                    case "avr32gcc.compiler.warnings.WarningsAsErrors":
                    case "avrgcc.compiler.warnings.WarningsAsErrors":
                        // A boolean-like value is stored through ToString, so the entry holds its
                        // textual form, such as "True".
                        dictionary[idKey] = compilerOptions.WarningsAsErrors.ToString();
                        break;

                    case "armgcc.compiler.miscellaneous.OtherFlags":
                    case "avr32gcc.compiler.miscellaneous.OtherFlags":
                    case "avrgcc.compiler.miscellaneous.OtherFlags":
                        dictionary[idKey] = compilerOptions.MiscellaneousSettings;
                        break;

                    case "armgcc.compiler.miscellaneous.Verbose":
                    case "avr32gcc.compiler.miscellaneous.Verbose":
                    case "avrgcc.compiler.miscellaneous.Verbose":
                        dictionary[idKey] = compilerOptions.Verbose.ToString();
                        break;

                    case "armgcc.compiler.optimization.OtherFlags":
                    case "armgcc.compiler.optimization.OtherDebuggingFlags":
                    case "avr32gcc.compiler.optimization.OtherFlags":
                    case "avr32gcc.compiler.optimization.OtherDebuggingFlags":
                    case "avrgcc.compiler.optimization.OtherFlags":
                    case "avrgcc.compiler.optimization.OtherDebuggingFlags":
                        // These IDs are looked up in OtherProperties by the ID itself, with no
                        // check for presence, unlike the fallback path.
                        dictionary[idKey] = String.Join(",", compilerOptions.OtherProperties[idKey].ToArray());
                        break;

                    default:
                        // Any ID not listed above is still overwritten, receiving the fallback's
                        // result even when that is an empty string.
                        dictionary[idKey] = TryUpdatingOtherPropertiesOrCommonProperties(idKey, compilerOptions, toolchainOptions);
                        break;
                }
            }
            
            return dictionary;
        }

        /// <summary>
        /// Shared by the compiler and linker methods: the tool-specific OtherProperties win over
        /// the toolchain-wide CommonOptions when both hold the same ID. Entries in either are
        /// joined with commas.
        /// </summary>
        private static string TryUpdatingOtherPropertiesOrCommonProperties(string originalId, dynamic compilerOrLinkerOptions, dynamic _toolchainOptions)
        {
            if (compilerOrLinkerOptions.OtherProperties.ContainsKey(originalId))
            {
                return String.Join(",", compilerOrLinkerOptions.OtherProperties[originalId].ToArray());
            }
            else if (_toolchainOptions.CommonOptions.ContainsKey(originalId))
            { 
                return String.Join(",", _toolchainOptions.CommonOptions[originalId].ToArray());
            }
            else
            {
                // An ID found in neither source becomes empty, which clears whatever value the
                // caller had for it.
                return string.Empty;
            }
        }

        internal static Dictionary<string, string> GetStudioValueOfLinker(Dictionary<string, string> dictionary, dynamic _toolchainOptions)
        {
            // Mirrors the compiler method, but reads from the Linker section and uses comma joins
            // throughout.
            dynamic linkerOptions = _toolchainOptions.Linker;

            List<string> idKeys = new List<string>(dictionary.Keys);
            foreach (string idKey in idKeys)
            {
                switch (idKey)
                {
                    case "armgcc.linker.libraries.Libraries":
                    case "avr32gcc.linker.libraries.Libraries":
                    case "avrgcc.linker.libraries.Libraries":
                        dictionary[idKey] = String.Join(",", linkerOptions.Libraries.ToArray()); 
                        break;

                    case "armgcc.linker.libraries.LibrarySearchPaths":
                    case "avr32gcc.linker.libraries.LibrarySearchPaths":
                    case "avrgcc.linker.libraries.LibrarySearchPaths":
                        dictionary[idKey] = String.Join(",", linkerOptions.LibrarySearchPaths.ToArray()); 
                        break;

                    // Memory settings and the miscellaneous options and objects have no dedicated
                    // fields, so they come from OtherProperties under their full ID.
                    case "armgcc.linker.memorysettings.Flash":
                    case "avr32gcc.linker.memorysettings.Flash":
                    case "avrgcc.linker.memorysettings.Flash":
                    case "armgcc.linker.memorysettings.Sram":
                    case "avr32gcc.linker.memorysettings.Sram":
                    case "avrgcc.linker.memorysettings.Sram":
                    case "armgcc.linker.memorysettings.ExternalRAM":
                    case "avr32gcc.linker.memorysettings.ExternalRAM":
                    case "avrgcc.linker.memorysettings.ExternalRAM":
                    case "armgcc.linker.miscellaneous.OtherOptions":
                    case "avr32gcc.linker.miscellaneous.OtherOptions":
                    case "avrgcc.linker.miscellaneous.OtherOptions":
                    case "armgcc.linker.miscellaneous.OtherObjects":
                    case "avr32gcc.linker.miscellaneous.OtherObjects":
                    case "avrgcc.linker.miscellaneous.OtherObjects":
                        dictionary[idKey] = String.Join(",", linkerOptions.OtherProperties[idKey].ToArray());
                        break;
                        
                    case "armgcc.linker.miscellaneous.LinkerFlags":
                    case "avr32gcc.linker.miscellaneous.LinkerFlags":
                    case "avrgcc.linker.miscellaneous.LinkerFlags":
                        // Linker flags are a single value, assigned directly rather than joined.
                        dictionary[idKey] = linkerOptions.MiscellaneousSettings;
                        break;

                    default:
                        // The linker options are passed as the tool argument, so the fallback
                        // checks the linker's OtherProperties before CommonOptions.
                        dictionary[idKey] = TryUpdatingOtherPropertiesOrCommonProperties(idKey, linkerOptions, _toolchainOptions);
                        break;
                }
            }
            return dictionary;
        }
    }
}
