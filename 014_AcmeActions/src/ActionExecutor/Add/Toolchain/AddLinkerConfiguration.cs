/*
 * Replaces linker settings inside a dynamically typed toolchain option with values from a request.
 * The constructor keeps the option and its linker section, and each overridden update method
 * writes one setting into that linker. List settings are cleared and then refilled, so a call
 * replaces the old contents rather than adding to them. Properties that match no other section are
 * looked up by id in the linker's other properties first and then in the toolchain's common
 * options.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Actions.Toolchain;
using Acme.Utils;
using Acme.Utils.StatusLogger;

namespace Acme.Actions.ActionExecutor.Add.Toolchain
{
    public class AddLinkerConfiguration : LinkerConfigModifier
    {
        #region Private Fields

        /// <summary>
        /// Whole toolchain option, kept so that common options can be reached when the linker has
        /// no matching id.
        /// </summary>
        private dynamic _toolchainOption;
        private dynamic _linker;

        #endregion Private Fields

        #region Public Constructors

        public AddLinkerConfiguration(dynamic toolchainOption) : base((object)toolchainOption)
        {
            this._toolchainOption = toolchainOption;
            // The other methods use this field as the linker options type; an `as` cast yields
            // null if Linker has some other type.
            this._linker = this._toolchainOption.Linker as
                Teltarex.Studio.Extensibility.Toolchain.LinkerOptions;
        }

        #endregion Public Constructors

        #region Protected Methods

        protected override void TryUpdatingOtherPropertiesOrCommonProperties(string otherProperties
            , string otherPropertiesId)
        {
            // The || stops early, so an id in both dictionaries is written only to the linker's
            // OtherProperties. Nothing is written when neither holds the id, and only an info
            // message is logged.
            if (
                !(CheckAndUpdateToolchainCommonProperty(otherPropertiesId, otherProperties
                    , this._linker.OtherProperties) ||
                  CheckAndUpdateToolchainCommonProperty(otherPropertiesId, otherProperties
                      , this._toolchainOption.CommonOptions)))
            {
                Logger.LogMessage(MessageCategory.Info,
                    $"Invalid PropertyName.Cannot add {otherPropertiesId} property");
            }
        }

        protected override void UpdateExternalRam(List<string> externalRam, string externalRamId)
        {
            // This is the only OtherProperties update here that checks for the key first; a
            // missing id leaves everything unchanged.
            if (this._linker.OtherProperties.ContainsKey(externalRamId))
                UpdateList(this._linker.OtherProperties[externalRamId], externalRam);
        }

        protected override void UpdateLibraries(List<string> libraries)
        {
            // Library names are compared without regard to case, so they use UpdateList and not
            // the path comparison.
            UpdateList(this._linker.Libraries, libraries);
        }

        protected override void UpdateLibrarySearchPaths(List<string> librarySearchPaths)
        {
            UpdatePathList(this._linker.LibrarySearchPaths, librarySearchPaths);
        }

        protected override void UpdateMemorySettingsFlash(List<string> memorySettingsFlash
            , string memorySettingFlashID)
        {
            UpdatePathList(this._linker.OtherProperties[memorySettingFlashID],
                memorySettingsFlash);
        }

        protected override void UpdateMemorySettingSram(List<string> memorySettingsSram
            , string memorySettingsSramId)
        {
            UpdatePathList(this._linker.OtherProperties[memorySettingsSramId]
                , memorySettingsSram);
        }

        protected override void UpdateMiscellaneousOtherObjects(List<string>
        miscellaneousOtherObjects, string miscellaneousOtherObjectId)
        {
            UpdatePathList(this._linker.OtherProperties[miscellaneousOtherObjectId],
                miscellaneousOtherObjects);
        }

        protected override void UpdateMiscellaneousOtherOptions(List<string>
        miscellaneousOtherOptions, string miscellaneousOtherOptionsId)
        {
            UpdatePathList(this._linker.OtherProperties[miscellaneousOtherOptionsId],
                miscellaneousOtherOptions);
        }

        protected override void UpdateMiscellaneousSettings(string miscellaneousOtherFlags)
        {
            // Assigns the string whole, replacing any earlier flags.
            this._linker.MiscellaneousSettings = miscellaneousOtherFlags;
        }

        #endregion Protected Methods

        #region Private Methods

        private void UpdateList(IList<string> list, List<string> values)
        {
            list.Clear();
            values.ForEach(v =>
            {
                // Both lists start empty after Clear, so the only duplicates found are repeats
                // within the request, compared ignoring case: "LibA" then "liba" keeps only
                // "LibA". Add keeps request order.
                if (!list.Contains(v, System.StringComparer.InvariantCultureIgnoreCase))
                    list.Add(v);
                else
                    Logger
                        .LogMessage(MessageCategory.Info, $"Value already present cannot add {v}");
            });
        }

        private void UpdatePathList(IList<string> list, List<string> values)
        {
            // Clearing first means Utilities.DirectoryPathInList only checks each value against
            // values already added from this same request.
            list.Clear();
            values.ForEach(v =>
            {
                if (!Utilities.DirectoryPathInList(v, list))
                    list.Add(v);
                else
                    Logger
                        .LogMessage(MessageCategory.Info,
                            $"Value already present cannot add  {v}");
            });
        }

        private bool CheckAndUpdateToolchainCommonProperty(string otherPropertyId
            , string otherPropertyData, dynamic compilerProperty)
            {
            // The whole string becomes a one-element list: "-foo -bar" is stored as ["-foo -bar"]
            // and is not split. The result tells the caller whether to try the next dictionary.
            if (compilerProperty.ContainsKey(otherPropertyId))
            {
                compilerProperty[otherPropertyId] = new System.Collections.Generic.List<string>() {otherPropertyData};
                return true;
            }

            return false;
        }

        #endregion Private Methods
    }
}
