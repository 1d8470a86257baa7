namespace Acme.Actions.ActionExecutor.Remove.Toolchain
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Acme.Actions.Toolchain;
    using Acme.Utils;
    using Acme.Utils.StatusLogger;
    using Teltarex.Studio.Extensibility.Toolchain;

    /// <summary>
    /// C compiler modifier class
    /// </summary>
    public class RemoveCompilerConfiguration : CompilerConfigModifier
    {
        #region Fields

        /// <summary>
        /// C compiler details
        /// </summary>
        private dynamic _compiler;

        /// <summary>
        /// Tool chain details
        /// </summary>
        private dynamic _toolchainOptions;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the RemoveCompilerConfiguration class.
        /// </summary>
        /// <param name="toolchainOptions">Toolchain Options value</param>
        public RemoveCompilerConfiguration(object toolchainOptions)
            : base((object)toolchainOptions)
        {
            _toolchainOptions = toolchainOptions;
            // If CCompiler is not a CCompilerOptions, the cast yields null and every later use of
            // _compiler fails at run time.
            _compiler = _toolchainOptions.CCompiler as CCompilerOptions;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// This method will try to update other properties or common properties of the toolchain
        /// </summary>
        /// <param name="otherProperties">Other properties that are given by user in the input XML</param>
        /// <param name="originalId">Original Id to be searched in the otherProperties of the toolchain</param>
        protected override void TryUpdatingOtherPropertiesOrCommonProperties(string otherProperties, string originalId)
        {
            // The compiler's own properties are searched first; the common options are tried only
            // when the id is not found there, so an id present in both is changed only on the
            // compiler.
            if (!CheckAndUpdateToolchainCommonProperties(originalId, otherProperties, _compiler.OtherProperties) && !CheckAndUpdateToolchainCommonProperties(originalId, otherProperties, _toolchainOptions.CommonOptions))
            {
                Logger.LogMessage(MessageCategory.Error, string.Format("Invalid PropertyName.Cannot remove {0} property", originalId));
            }
        }

        /// <summary>
        /// This method will udpate the compiler defined symbols
        /// </summary>
        /// <param name="defSymbols">List of defined symbols</param>
        protected override void UpdateCompilerDefinedSymbols(List<string> defSymbols)
        {
            UpdateList(_compiler.SymbolDefines, defSymbols);
        }

        /// <summary>
        /// This method will udpate the compiler undefines symbols
        /// </summary>
        /// <param name="unDefSymbols">List of undefined symbols</param>
        protected override void UpdateCompilerUndefinedSymbols(List<string> unDefSymbols)
        {
            UpdateList(_compiler.SymbolUndefines, unDefSymbols);
        }

        /// <summary>
        /// This method will udpate the debug level value
        /// </summary>
        protected override void UpdateDebugLevel(string debugLevel)
        {
            // Compiler does not have debuglevel set option.
        }

        /// <summary>
        /// This method will udpate the include paths
        /// </summary>
        /// <param name="includePaths">List of include paths</param>
        protected override void UpdateIncludePaths(List<string> includePaths)
        {
            UpdatePathList(_compiler.IncludePaths, includePaths);
        }

        /// <summary>
        /// This method will udpate the miscellaneous settings
        /// </summary>
        /// <param name="miscellaneousOtherFlags">Extra flags of the toolchain</param>
        protected override void UpdateMiscellaneousSettings(string miscellaneousOtherFlags)
        {
            // Only occurrences bounded by whitespace or the ends of the string are cut out, and
            // surrounding spaces are left behind. For settings "-Wall -Wextra" and flags "-Wall",
            // the result is " -Wextra".
            if (_compiler.MiscellaneousSettings.Contains(miscellaneousOtherFlags))
            {
                _compiler.MiscellaneousSettings = Regex.Replace(_compiler.MiscellaneousSettings, @"(?<=^|\s)" + Regex.Escape(miscellaneousOtherFlags) + @"(?=\s|$)", string.Empty);
            }
        }

        /// <summary>
        /// This method will udpate the optimization level value
        /// </summary>
        protected override void UpdateOptimizationLevel(string optimizationLevel)
        {
            // Compiler does not have optimization level option.
        }

        /// <summary>
        /// This method will udpate the other property value.
        /// </summary>
        /// <param name="otherPropertyTextBoxValue">Other property value</param>
        /// <param name="textBoxId">Compiler other property optional string</param>
        protected override void UpdateOtherPropertyTextBox(List<string> otherPropertyTextBoxValue, string textBoxId)
        {
            // An id absent from the compiler's other properties is skipped silently, and no error
            // is logged for it.
            if (_compiler.OtherProperties.ContainsKey(textBoxId))
            {
                IList<string> list = _compiler.OtherProperties[textBoxId];
                UpdateList(list, otherPropertyTextBoxValue);
            }
        }

        /// <summary>
        /// This method will udpate the verbose value
        /// </summary>
        /// <param name="verbose">Verbose value</param>
        protected override void UpdateVerbose(string verbose)
        {
            // Removing "True" turns the option off; any other input, including "False" or null,
            // turns it on.
            _compiler.Verbose = !(verbose == "True");
        }

        /// <summary>
        /// This method will udpate the warnings as errors value
        /// </summary>
        /// <param name="warningsAsErrors">WarningsAsErrors value</param>
        protected override void UpdateWarningsAsErrors(string warningsAsErrors)
        {
            // Same inversion as Verbose: only the exact string "True" clears the flag.
            _compiler.WarningsAsErrors = !(warningsAsErrors == "True");
        }

        #endregion

        /// <summary>
        /// This method will update the list.
        /// </summary>
        /// <param name="list">List to be updated</param>
        /// <param name="values">Update to be valued.</param>
        private void UpdateList(IList<string> list, List<string> values)
        {
            values.ForEach(v =>
            {
                // The match ignores case, but Remove uses the list's own equality, so a value
                // differing only in case passes this check and is still not removed, and no error
                // is logged for it.
                if (list.Contains(v, System.StringComparer.InvariantCultureIgnoreCase))
                {
                    list.Remove(v);
                    return;
                }

                Logger.LogMessage(MessageCategory.Error, string.Format("Value not present cannot remove {0}", v));
            });
        }

        private void UpdatePathList(IList<string> list, List<string> values)
        {
            values.ForEach(v =>
            {
                // Presence is judged by the directory-path comparison, while Remove needs the
                // exact string; a path that matches only under that comparison is reported as
                // present but stays in the list.
                if (Utilities.DirectoryPathInList(v, list))
                {
                    list.Remove(v);
                    return;
                }

                Logger.LogMessage(MessageCategory.Error, string.Format("Value not present cannot remove {0}", v));
            });
        }

        /// <summary>
        /// This method will udpate the common properties of the toolchain
        /// </summary>
        /// <param name="otherPropertyId">otherPropertyId to be searched in the compiler/common properties of the toolchain</param>
        /// <param name="otherPropertyData">otherPropertyData that is given by user in the input XML</param>
        /// <param name="toolchainProperty">Compiler properties</param>
        /// <returns>return true on successfull updation else false</returns>
        private bool CheckAndUpdateToolchainCommonProperties(string otherPropertyId, string otherPropertyData, dynamic toolchainProperty)
        {
            // Returns true whenever the id exists, even if nothing was changed, so the caller logs
            // an error only when the id is found in neither dictionary.
            if (toolchainProperty.ContainsKey(otherPropertyId))
            {
                // A stored value counts as a checkbox only when its first element is "True" or
                // "False", and it is flipped only when it equals the requested value, so asking to
                // remove "True" from a property already "False" changes nothing but still reports
                // success.
                if (IsCheckBox(toolchainProperty[otherPropertyId]) && toolchainProperty[otherPropertyId][0] == otherPropertyData)
                {
                    // Removing a checkbox setting means storing its opposite: removing "True"
                    // leaves the single-element list { "False" }.
                    toolchainProperty[otherPropertyId] = new List<string> { System.Convert.ToString(!(System.Convert.ToBoolean(otherPropertyData))) };
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method returns true if the toolchain property is a checkbox property
        /// </summary>
        /// <param name="toolchainProperty">Compiler properties</param>
        /// <returns>true or false depending on checkbox or not</returns>
        private bool IsCheckBox(dynamic toolchainProperty)
        {
            // Only the first element is inspected, and the comparison is case-sensitive, so "true"
            // does not mark a checkbox.
            return (bool)(toolchainProperty[0] == "True" || toolchainProperty[0] == "False");
        }
    }
}
