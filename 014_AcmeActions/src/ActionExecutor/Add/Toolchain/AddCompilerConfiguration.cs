/*
 * Applies a set of user-supplied settings to the C compiler options held inside a dynamically
 * typed toolchain options object. The constructor passes the options to the base class and caches
 * their CCompiler member, and every Update override then writes through that cached object. Scalar
 * settings are assigned directly, boolean ones are set from the exact text "True", and list
 * settings are cleared and refilled with duplicates rejected. A loose property id is matched first
 * against the compiler's OtherProperties and then against the toolchain CommonOptions, and an
 * error is logged if neither has it.
 */
namespace Acme.Actions.ActionExecutor.Add.Toolchain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Acme.Utils;
    using Acme.Utils.StatusLogger;
    using Acme.Actions.Toolchain;
    using StatusLogger = Acme.Utils.StatusLogger;

    public class AddCompilerConfiguration : CompilerConfigModifier
    {
        private dynamic _compiler = null;
        private dynamic _toolchainOptions = null;

        /// <summary>
        /// The cast to object makes the base constructor call bind at compile time instead of
        /// through dynamic dispatch.
        /// </summary>
        public AddCompilerConfiguration(dynamic toolchainOptions)
            : base((object)toolchainOptions)
        {
            this._toolchainOptions = toolchainOptions;
            _compiler = this._toolchainOptions.CCompiler;
        }

        /// <summary>
        /// The compiler's own OtherProperties are checked first, so an id present in both
        /// dictionaries only updates the compiler entry and CommonOptions is left unchanged.
        /// </summary>
        protected override void TryUpdatingOtherPropertiesOrCommonProperties(string otherProperties, string originalId)
        {
            if (
                !CheckAndUpdateToolchainCommonProperty(
                    originalId,
                    otherProperties, 
                    _compiler.OtherProperties
                )
            )
            {
                if (
                    !CheckAndUpdateToolchainCommonProperty(
                        originalId,
                        otherProperties,
                        this._toolchainOptions.CommonOptions
                    )
                )
                {
                    StatusLogger.Logger.LogMessage(
                        MessageCategory.Error,
                        String.Format(
                            "Invalid PropertyName.Cannot add {0} property",
                            originalId
                        )
                    );
                }
            }
        }

        protected override void UpdateCompilerDefinedSymbols(List<string> defSymbols)
        {
            UpdateList(this._compiler.SymbolDefines, defSymbols);
        }

        protected override void UpdateCompilerUndefinedSymbols(List<string> unDefSymbols)
        {
            UpdateList(this._compiler.SymbolUndefines, unDefSymbols);
        }

        protected override void UpdateDebugLevel(string debugLevel)
        {
            this._compiler.DebugLevel = debugLevel;
        }

        protected override void UpdateIncludePaths(List<string> includePaths)
        {
            UpdatePathList(this._compiler.IncludePaths, includePaths);
        }

        protected override void UpdateMiscellaneousSettings(string miscellaneousOtherFlags)
        {
            this._compiler.MiscellaneousSettings = miscellaneousOtherFlags;
        }

        protected override void UpdateOptimizationLevel(string optimizationLevel)
        {
            this._compiler.OptimizationLevel = optimizationLevel;
        }

        /// <summary>
        /// Unlike the other-property path, an id that is not already a key is skipped silently,
        /// with nothing logged.
        /// </summary>
        protected override void UpdateOtherPropertyTextBox(List<string> otherPropertyTextBoxValue, string textBoxId)
        {
            if (this._compiler.OtherProperties.ContainsKey(textBoxId))
            {
                UpdateList(this._compiler.OtherProperties[textBoxId], otherPropertyTextBoxValue);
            }
        }

        protected override void UpdateVerbose(string verbose)
        {
            // Only the exact string "True" yields true, so "true", "TRUE" or null all set Verbose
            // to false.
            this._compiler.Verbose = (verbose == "True");
        }

        protected override void UpdateWarningsAsErrors(string warningsAsErrors)
        {
            this._compiler.WarningsAsErrors = (warningsAsErrors == "True");
        }
        
        /// <summary>
        /// Inserting at index 0 reverses the input order, so values a, b, c end up as c, b, a.
        /// Because the list is cleared first, duplicates are found only within the new values,
        /// compared ignoring case, so "Foo" after "foo" is logged and dropped.
        /// </summary>
        private void UpdateList(IList<string> list, List<string> values)
        {
            list.Clear();
            values.ForEach(
                delegate(string v)
                {
                    if (!list.Contains(v, StringComparer.InvariantCultureIgnoreCase))
                    {
                        list.Insert(0, v);
                    }
                    else
                    {
                        StatusLogger.Logger.LogMessage(
                            MessageCategory.Error,
                            String.Format(
                                "Value already present cannot add {0}",
                                v
                            )
                        );
                    }
                }
            );
        }

        /// <summary>
        /// Unlike UpdateList, this appends and so keeps the input order. A path that
        /// Utilities.DirectoryPathInList reports as already present is logged and skipped.
        /// </summary>
        private void UpdatePathList(IList<string> list, List<string> values)
        {
            list.Clear();
            values.ForEach(
                delegate(string v)
                {
                    if (!Utilities.DirectoryPathInList(v, list))
                    {
                        list.Add(v);
                    }
                    else
                    {
                        StatusLogger.Logger.LogMessage(
                            MessageCategory.Error,
                            String.Format(
                                "Value already present cannot add  {0}",
                                v
                            )
                        );
                    }
                }
            );
        }

        /// <summary>
        /// The matched entry's whole value is replaced by a one-element list holding the raw data
        /// string, without splitting it. Returns false without adding anything when the key is
        /// absent, which lets the caller fall through to the next dictionary.
        /// </summary>
        private bool CheckAndUpdateToolchainCommonProperty(
            string otherPropertyId,
            string otherPropertyData,
            dynamic compilerProperty)
        {
            if (compilerProperty.ContainsKey(otherPropertyId))
            {
                compilerProperty[otherPropertyId] =
                    new List<string>() { otherPropertyData };
                return true;
            }
            return false;
        }
    }
}
