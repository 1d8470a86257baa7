/*
 * Applies a list of compiler option XML nodes to the selected project's toolchain settings. Each
 * node is routed to one of a set of abstract update methods that a subclass implements for a
 * concrete toolchain. Nodes are first filtered by the project's compiler prefix, then matched by
 * their full property id across the armgcc, avrgcc, avr32gcc and xc8 forms of each setting.
 * List-valued settings are split on spaces before they are passed on, and single-value settings
 * are passed as raw text. Any id with no matching case falls through to a catch-all method that
 * also receives the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Acme.Utils;

namespace Acme.Actions.Toolchain
{
    public abstract class CompilerConfigModifier
    {
        private object _toolchainOptions;

        public CompilerConfigModifier(Object toolchainOptions)
        {
            this._toolchainOptions = toolchainOptions;
        }

        public void ModifyCompilerSettings(XmlNodeList options)
        {
            // The project's "Compiler" property is read once per call and used as an id prefix for
            // every node. A null value would make StartsWith throw, and an empty one lets every
            // node through.
            var projectType = DteProjectUtils.GetProjectProperty(AcmeProjectUtils.GetSelectedProject().Project, "Compiler");

            foreach (XmlNode option in options)
            {
                string studioToolchainId = option.GetStudioToolchainPropertyId();

                // && binds tighter than ||, so an id passes if it starts with the project prefix,
                // or if the prefix is exactly "gcc" and the id starts with "avrgcc". Example:
                // prefix "armgcc" accepts "armgcc.compiler.optimization.level" and skips the xc8
                // form; prefix "gcc" accepts the avrgcc ids.
                if ((studioToolchainId.StartsWith(projectType) || projectType == "gcc" && studioToolchainId.StartsWith("avrgcc")))
                {
                    switch (studioToolchainId)
                    {
                        case "armgcc.compiler.symbols.DefSymbols":
                        case "avrgcc.compiler.symbols.DefSymbols":
                        case "avr32gcc.compiler.symbols.DefSymbols":
                        case "xc8.compiler.symbols.DefSymbols":
                            // The text is split on single spaces with no trimming, so "A  B" gives
                            // ["A", "", "B"] and empty text gives [""].
                            var defSymbols = option.InnerText.Split(' ').ToList();

                            UpdateCompilerDefinedSymbols(defSymbols);

                            break;

                        case "armgcc.compiler.preprocessor.UndefSymbols":
                        case "avrgcc.compiler.preprocessor.UndefSymbols":
                        case "avr32gcc.compiler.preprocessor.UndefSymbols":
                        case "xc8.compiler.preprocessor.UndefSymbols":
                            var unDefSymbols = option.InnerText.Split(' ').ToList();

                            UpdateCompilerUndefinedSymbols(unDefSymbols);
                            break;

                        case "armgcc.compiler.directories.IncludePaths":
                        case "avrgcc.compiler.directories.IncludePaths":
                        case "avr32gcc.compiler.directories.IncludePaths":
                        case "xc8.compiler.directories.IncludePaths":
                            // Include paths are split the same way, so a path that contains a
                            // space reaches the subclass as separate entries.
                            var includePaths = option.InnerText.Split(' ').ToList();

                            UpdateIncludePaths(includePaths);
                            break;


                        case "armgcc.compiler.optimization.level":
                        case "avrgcc.compiler.optimization.level":
                        case "avr32gcc.compiler.optimization.level":
                        case "xc8.compiler.optimization.level":
                            // InnerText is already a string; the value is passed whole, spaces
                            // included.
                            var optimizationLevel = option.InnerText.ToString();

                            UpdateOptimizationLevel(optimizationLevel);
                            break;


                        case "armgcc.compiler.optimization.DebugLevel":
                        case "avrgcc.compiler.optimization.DebugLevel":
                        case "avr32gcc.compiler.optimization.DebugLevel":
                        case "xc8.compiler.optimization.DebugLevel":
                            var debugLevel = option.InnerText.ToString();

                            UpdateDebugLevel(debugLevel);
                            break;

                        case "armgcc.compiler.warnings.WarningsAsErrors":
                        case "avrgcc.compiler.warnings.WarningsAsErrors":
                        case "avr32gcc.compiler.warnings.WarningsAsErrors":
                        case "xc8.compiler.warnings.WarningsAsErrors":
                            var warningsAsErrors = option.InnerText.ToString();
                            UpdateWarningsAsErrors(warningsAsErrors);
                            break;

                        case "armgcc.compiler.miscellaneous.OtherFlags":
                        case "avrgcc.compiler.miscellaneous.OtherFlags":
                        case "avr32gcc.compiler.miscellaneous.OtherFlags":
                        case "xc8.compiler.miscellaneous.OtherFlags":
                            var miscellaneousOtherFlags = option.InnerText.ToString();

                            UpdateMiscellaneousSettings(miscellaneousOtherFlags);
                            break;

                        case "armgcc.compiler.miscellaneous.Verbose":
                        case "avrgcc.compiler.miscellaneous.Verbose":
                        case "avr32gcc.compiler.miscellaneous.Verbose":
                        case "xc8.compiler.miscellaneous.Verbose":
                            var verbose = option.InnerText.ToString();

                            UpdateVerbose(verbose);
                            break;
                        // Only these free-text fields go to UpdateOtherPropertyTextBox. The text
                        // is not split; it is wrapped in a one-element list and passed with the id
                        // so the subclass can tell the fields apart.
                        // xc8.compiler.optimization.OtherFlags is not listed here and reaches the
                        // default branch.
                        case "armgcc.compiler.optimization.OtherFlags":
                        case "avrgcc.compiler.optimization.OtherFlags":
                        case "avr32gcc.compiler.optimization.OtherFlags":
                        case "armgcc.compiler.optimization.OtherDebuggingFlags":
                        case "avrgcc.compiler.optimization.OtherDebuggingFlags":
                        case "avr32gcc.compiler.optimization.OtherDebuggingFlags":
                        case "xc8.compiler.optimization.OtherDebuggingFlags":
                            var otherPropertyTextBoxValue = new List<string> { option.InnerText.ToString() };

                            UpdateOtherPropertyTextBox(otherPropertyTextBoxValue, studioToolchainId);
                            break;


                        // Every other id that passed the prefix filter goes here with its raw
                        // text, including ids from outside the compiler settings.
                        default:
                            var otherPropertiesValue = option.InnerText.ToString();

                            TryUpdatingOtherPropertiesOrCommonProperties(otherPropertiesValue, studioToolchainId);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Receives the space-split tokens of one defined-symbols node. It is called once per
        /// matching node, so several such nodes mean several calls.
        /// </summary>
        protected abstract void UpdateCompilerDefinedSymbols(List<string> defSymbols);

        protected abstract void UpdateCompilerUndefinedSymbols(List<string> unDefSymbols);

        protected abstract void UpdateIncludePaths(List<string> includePaths);

        /// <summary>
        /// This and the next four methods receive the node text unchanged, without the id.
        /// </summary>
        protected abstract void UpdateOptimizationLevel(string optimizationLevel);

        protected abstract void UpdateDebugLevel(string debugLevel);

        protected abstract void UpdateWarningsAsErrors(string warningsAsErrors);

        protected abstract void UpdateMiscellaneousSettings(string miscellaneousOtherFlags);

        protected abstract void UpdateVerbose(string verbose);

        /// <summary>
        /// Receives a one-element list holding the whole text, plus the full property id that chose
        /// this case.
        /// </summary>
        protected abstract void UpdateOtherPropertyTextBox(List<string> otherPropertyTextBoxValue, string otherPropertyTextBoxId);

        /// <summary>
        /// Catch-all for ids that passed the prefix filter but have no case of their own; it gets
        /// the raw text and the id.
        /// </summary>
        protected abstract void TryUpdatingOtherPropertiesOrCommonProperties(String otherProperties, string otherPropertiesId);
    }
}
