using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Utils;
using System.Collections;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Acme.DataModel;
using Acme.Actions.Toolchain;
using StatusLogger = Acme.Utils.StatusLogger;

namespace Acme.Actions.ActionExecutor.Remove.Toolchain
{
    /// <summary>
    /// Each override removes the requested entries from the linker configuration. A value that is
    /// not present is logged as an error and the remaining values are still processed.
    /// </summary>
    public class RemoveLinkerConfiguration : LinkerConfigModifier
    {
        /* Toolchain property can be set based on the following parameter passed onto dlls.
            Property Name                    | Property Value       | Possible Values
           --------------------------------------------------------------------------------
            Name                             | ${target.name}       |
            ROM Start Address                | $[rom.start]         |
            ROM Length                       | $[rom.length]        |
            RAM Start Address                | $[ram.start]         |
            RAM Length                       | $[ram.length]        |
            Onboard memory bank name         | $[onboard_mem_id]    | 
            External ram name                | $[external_ram_id]   |
            Device Name                      | ${target.name}       |
                                             |                      |                    
            ExtendedProperties to be added. The IDs are NOT required and hence specified in ExtendedProperties for getting specific information. 
            The message format should follow below format:
            <extension>id</extension>=<extension>data</extension> 
            Eg:
            <extension>Device Name</extension>=<extension>AT90CAN32</extension>
        */
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="toolchainOptions"></param>
        public RemoveLinkerConfiguration(dynamic toolchainOptions)
            : base((object)toolchainOptions)
        {
            _toolchainOption = toolchainOptions;
            // The "as" cast yields null when the Linker object is not a LinkerOptions, and every
            // later member access on _linker would then fail.
            _linker = _toolchainOption.Linker as Teltarex.Studio.Extensibility.Toolchain.LinkerOptions;
        }
        #region Protected Methods

        /// <summary>
        /// Handles the Property ID for ToolChain other then the common property
        /// </summary>
        /// <param name="otherProperties">can be ExtendedProperty or OtherProperty</param>
        /// <param name="otherPropertiesId">Property ID</param>
        protected override void TryUpdatingOtherPropertiesOrCommonProperties(string otherProperties, string otherPropertiesId)
        {
            // Linker-specific properties are searched first and common options only when the
            // linker has no such ID; the first dictionary that contains the ID handles it, even if
            // nothing is changed there.
            if (!CheckAndUpdateToolchainCommonProperties(otherPropertiesId, otherProperties, _linker.OtherProperties) &&
                !CheckAndUpdateToolchainCommonProperties(otherPropertiesId, otherProperties, _toolchainOption.CommonOptions))
            {
                // Cannot throw exceptions or invoke UI in Dll's called by CLI, hence log error
                StatusLogger.Logger.LogMessage(StatusLogger.MessageCategory.Error, String.Format("Invalid PropertyName.Cannot remove {0} property", otherPropertiesId));
            }
        }

        /// <summary>
        /// Update External RAM section   
        /// </summary>
        /// <param name="externalRam"></param>
        /// <param name="externalRamId"></param>
        protected override void UpdateExternalRam(List<string> externalRam, string externalRamId)
        {
            // An unknown external RAM ID is skipped silently; no error is logged for it.
            if (_linker.OtherProperties.ContainsKey(externalRamId))
                UpdateList(_linker.OtherProperties[externalRamId], externalRam);
        }

        /// <summary>
        /// Update Libraries.
        /// </summary>
        /// <param name="libraries"></param>
        protected override void UpdateLibraries(List<string> libraries)
        {
            UpdateList(_linker.Libraries, libraries);
        }

        /// <summary>
        /// Update library Searchpaths/
        /// </summary>
        /// <param name="librarySearchPaths"></param>
        protected override void UpdateLibrarySearchPaths(List<string> librarySearchPaths)
        {
            UpdatePathList(_linker.LibrarySearchPaths, librarySearchPaths);
        }

        /// <summary>
        /// Update MemorySettings Flash    
        /// </summary>
        /// <param name="memorySettingsFlash"></param>
        /// <param name="memorySettingFlashID"></param>
        protected override void UpdateMemorySettingsFlash(List<string> memorySettingsFlash, string memorySettingFlashID)
        {
            // The ID is looked up without a ContainsKey check, unlike UpdateExternalRam, so a
            // missing ID raises a KeyNotFoundException instead of logging an error.
            UpdatePathList(_linker.OtherProperties[memorySettingFlashID], memorySettingsFlash);
        }

        /// <summary>
        /// Update MemorySettings Sram   
        /// </summary>
        /// <param name="memorySettingsSram"></param>
        /// <param name="memorySettingsSramId"></param>
        protected override void UpdateMemorySettingSram(List<string> memorySettingsSram, string memorySettingsSramId)
        {
            UpdatePathList(_linker.OtherProperties[memorySettingsSramId], memorySettingsSram);
        }

        /// <summary>
        /// Update Miscellaneous Other Objects
        /// </summary>
        /// <param name="miscellaneousOtherObjects"></param>
        /// <param name="miscellaneousOtherObjectId"></param>
        protected override void UpdateMiscellaneousOtherObjects(List<string> miscellaneousOtherObjects, string miscellaneousOtherObjectId)
        {
            UpdatePathList(_linker.OtherProperties[miscellaneousOtherObjectId], miscellaneousOtherObjects);
        }

        /// <summary>
        /// Update MiscellaneousO therOptions    
        /// </summary>
        /// <param name="miscellaneousOtherOptions"></param>
        /// <param name="miscellaneousOtherOptionsId"></param>
        protected override void UpdateMiscellaneousOtherOptions(List<string> miscellaneousOtherOptions, string miscellaneousOtherOptionsId)
        {
            UpdatePathList(_linker.OtherProperties[miscellaneousOtherOptionsId], miscellaneousOtherOptions);
        }

        /// <summary>
        /// Update Miscellaneous Settings    
        /// </summary>
        /// <param name="miscellaneousSettings"></param>
        protected override void UpdateMiscellaneousSettings(string miscellaneousSettings)
        {
            // Only occurrences bounded by whitespace or the ends of the string are removed, and the
            // surrounding whitespace is left in place.
            if (_linker.MiscellaneousSettings.Contains(miscellaneousSettings))
            {
                _linker.MiscellaneousSettings = Regex.Replace(_linker.MiscellaneousSettings, @"(?<=^|\s)" + Regex.Escape(miscellaneousSettings) + @"(?=\s|$)", "");
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Removes the given values from the list.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        private void UpdateList(IList<string> list, List<string> values)
        {
            // Values are processed in order and independently; a duplicate in the input is removed
            // once and logged as missing the second time.
            values.ForEach(delegate (String v)
            {
                // Matching is case-insensitive, but IList.Remove uses the list's own equality, so
                // a value that differs only in case is reported as present yet may not be removed.
                if (list.Contains(v, StringComparer.InvariantCultureIgnoreCase))
                {
                    list.Remove(v);
                }
                else
                {
                    // Cannot throw exceptions or invoke UI in Dll's called by CLI, hence log error
                    StatusLogger.Logger.LogMessage(StatusLogger.MessageCategory.Error, String.Format("Value not present cannot remove {0}", v));
                    
                }
            });
        }

        /// <summary>
        /// Removes the given paths from the list.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        private void UpdatePathList(IList<string> list, List<string> values)
        {
            values.ForEach(delegate (String v)
            {
                // Presence is judged by Utilities.DirectoryPathInList, while removal needs an
                // exact string match, so a path it accepts in another spelling can stay in the
                // list without any error being logged.
                if (Utilities.DirectoryPathInList(v, list) == true)
                {
                    list.Remove(v);
                }
                else
                {
                    // Cannot throw exceptions or invoke UI in Dll's called by CLI, hence log error
                    StatusLogger.Logger.LogMessage(StatusLogger.MessageCategory.Error, String.Format("Value not present cannot remove {0}", v));
                }
            });
        }

        /// <summary>
        /// This function will check and update the toolchain property
        /// </summary>
        /// <param name="otherPropertyId"></param>
        /// <param name="otherPropertyData"></param>
        /// <param name="toolchainProperty"></param>
        /// <returns></returns>
        private bool CheckAndUpdateToolchainCommonProperties(string otherPropertyId, string otherPropertyData, dynamic toolchainProperty)
        {
            if (toolchainProperty.ContainsKey(otherPropertyId) == true)
            {
                // A checkbox whose current value equals the requested one is flipped to its
                // opposite, e.g. removing "True" stores ["False"]. Any other match leaves the
                // value untouched but still returns true, so no error is logged.
                if (IsCheckBox(toolchainProperty[otherPropertyId]) &&
                    toolchainProperty[otherPropertyId][0] == otherPropertyData)
                {
                    List<string> toolchainValues = new List<string>();
                    // Convert.ToBoolean throws a FormatException when the data is not a boolean
                    // string; the checkbox check above compares against the stored value, not
                    // against this input.
                    toolchainValues.Add(Convert.ToString(!Convert.ToBoolean(otherPropertyData)));
                    // The whole value list is replaced by a single-element list rather than edited
                    // in place.
                    toolchainProperty[otherPropertyId] = toolchainValues;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Function to Verify the checkbox state.
        /// </summary>
        /// <param name="toolchainProperty"></param>
        /// <returns></returns>
        private bool IsCheckBox(dynamic toolchainProperty)
        {
            // A property counts as a checkbox only when its first value is exactly "True" or
            // "False"; the comparison is case-sensitive, so "true" is not treated as a checkbox.
            dynamic temp = toolchainProperty[0] == "True" || toolchainProperty[0] == "False";
            return temp;
        }
        #endregion

        #region Private Data
        /// <summary>
        /// Both fields are dynamic, so member lookups on them are resolved at run time and a
        /// missing member surfaces only as a runtime binder exception.
        /// </summary>
        private dynamic _linker;
        private dynamic _toolchainOption;
        #endregion
    }
}
