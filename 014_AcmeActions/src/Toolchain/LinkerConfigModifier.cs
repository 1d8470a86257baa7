/*
 * Applies linker option XML nodes to the selected project's toolchain settings. Each node is
 * passed to an abstract update method that a subclass implements for a concrete toolchain. A node
 * is kept only when its property id starts with the project's "Compiler" value, or starts with
 * "avrgcc" when that value is "gcc". Kept nodes are matched by full id across the armgcc, avrgcc,
 * avr32gcc and xc8 forms. Most settings are split on spaces and several are passed together with
 * their id; linker flags and unmatched ids are passed as raw text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Acme.Utils;

namespace Acme.Actions.Toolchain
{
    public abstract class LinkerConfigModifier
    {
        private object _toolchainOptions;

        public LinkerConfigModifier(Object toolchainOptions)
        {
            this._toolchainOptions = toolchainOptions;
        }

        public void ModifyLinkerSettings(XmlNodeList options)
        {
            // Read once per call. The prefix test matches the compiler modifier's: a null value
            // throws at StartsWith, and an empty one admits all ids.
            var projectType = DteProjectUtils.GetProjectProperty(AcmeProjectUtils.GetSelectedProject().Project, "Compiler");

            foreach (XmlNode option in options)
            {
                string studioToolchainId = option.GetStudioToolchainPropertyId();

                // Example: with "gcc", "avrgcc.linker.libraries.Libraries" passes through the
                // second clause, while "xc8.linker.libraries.Libraries" is dropped.
                if ((studioToolchainId.StartsWith(projectType) || projectType == "gcc" && studioToolchainId.StartsWith("avrgcc")))
                {
                    switch (studioToolchainId)
                    {
                        // Libraries ids for every toolchain prefix are handled here.
                        case "armgcc.linker.libraries.Libraries":
                        case "avr32gcc.linker.libraries.Libraries":
                        case "avrgcc.linker.libraries.Libraries":
                        case "xc8.linker.libraries.Libraries":
                            // The text is split on single spaces without trimming, so repeated
                            // spaces leave empty entries in the list.
                            var librariesPath = option.InnerText.Split(' ').ToList();
                            UpdateLibraries(librariesPath);

                            break;

                        case "armgcc.linker.libraries.LibrarySearchPaths":
                        case "avr32gcc.linker.libraries.LibrarySearchPaths":
                        case "avrgcc.linker.libraries.LibrarySearchPaths":
                        case "xc8.linker.libraries.LibrarySearchPaths":
                            var librarySearchPath = option.InnerText.Split(' ').ToList();

                            UpdateLibrarySearchPaths(librarySearchPath);

                            break;

                        case "armgcc.linker.memorysettings.Flash":
                        case "avr32gcc.linker.memorysettings.Flash":
                        case "avrgcc.linker.memorysettings.Flash":
                        case "xc8.linker.memorysettings.Flash":
                            // Flash and SRAM settings are split into tokens and passed with the
                            // id, so the subclass can tell which toolchain form sent them.
                            var memoryFlash = option.InnerText.Split(' ').ToList();

                            UpdateMemorySettingsFlash(memoryFlash, studioToolchainId);
                            break;

                        case "armgcc.linker.memorysettings.Sram":
                        case "avrgcc.linker.memorysettings.Sram":
                        case "avr32gcc.linker.memorysettings.Sram":
                        case "xc8.linker.memorysettings.Sram":
                            var memorySram = option.InnerText.Split(' ').ToList();

                            UpdateMemorySettingSram(memorySram, studioToolchainId);
                            break;

                        case "armgcc.linker.memorysettings.ExternalRAM":
                        case "avrgcc.linker.memorysettings.ExternalRAM":
                        case "avr32gcc.linker.memorysettings.ExternalRAM":
                        case "xc8.linker.memorysettings.ExternalRAM":
                            // External RAM is not split: the whole text becomes one list entry,
                            // passed with its id.
                            var memoryExternalRam = new List<string> { option.InnerText.ToString() };

                            UpdateExternalRam(memoryExternalRam, studioToolchainId);
                            break;

                        case "armgcc.linker.miscellaneous.LinkerFlags":
                        case "avrgcc.linker.miscellaneous.LinkerFlags":
                        case "avr32gcc.linker.miscellaneous.LinkerFlags":
                        case "xc8.linker.miscellaneous.LinkerFlags":
                            // Linker flags are passed as one raw string, with no id.
                            var optionInnerText = option.InnerText.ToString();

                            UpdateMiscellaneousSettings(optionInnerText);
                            break;

                        case "armgcc.linker.miscellaneous.OtherOptions":
                        case "avrgcc.linker.miscellaneous.OtherOptions":
                        case "avr32gcc.linker.miscellaneous.OtherOptions":
                        case "xc8.linker.miscellaneous.OtherOptions":
                            // Other options and other objects are split on spaces and passed with
                            // their id, the same way as the memory settings.
                            var miscellaneousOtherOptions = option.InnerText.Split(' ').ToList();

                            UpdateMiscellaneousOtherOptions(miscellaneousOtherOptions, studioToolchainId);
                            break;

                        case "armgcc.linker.miscellaneous.OtherObjects":
                        case "avrgcc.linker.miscellaneous.OtherObjects":
                        case "avr32gcc.linker.miscellaneous.OtherObjects":
                        case "xc8.linker.miscellaneous.OtherObjects":
                            var miscellaneousOtherObjects = option.InnerText.Split(' ').ToList();

                            UpdateMiscellaneousOtherObjects(miscellaneousOtherObjects, studioToolchainId);
                            break;

                        // Any id that passed the prefix filter but has no case here goes to the
                        // catch-all, including ids from outside the linker settings.
                        default:
                            var otherPropertiesValue = option.InnerText.ToString();

                            TryUpdatingOtherPropertiesOrCommonProperties(otherPropertiesValue, studioToolchainId);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Receives the space-split library tokens of one node; it is called once per matching
        /// node.
        /// </summary>
        protected abstract void UpdateLibraries(List<string> libraries);

        protected abstract void UpdateLibrarySearchPaths(List<string> librarySearchPaths);

        /// <summary>
        /// This method and the SRAM and external RAM methods receive their values plus the full id
        /// of the node that supplied them.
        /// </summary>
        protected abstract void UpdateMemorySettingsFlash(List<string> memorySettingsFlash, string memorySettingsFlashId);

        protected abstract void UpdateMemorySettingSram(List<string> memorySettingsSram, string memorySettingsSramId);

        protected abstract void UpdateExternalRam(List<string> externalRam, string externalRamId);

        /// <summary>
        /// Receives the LinkerFlags text unchanged.
        /// </summary>
        protected abstract void UpdateMiscellaneousSettings(string optionInnerText);

        protected abstract void UpdateMiscellaneousOtherOptions(List<string> miscellaneousOtherOptions, string miscellaneousOtherOptionsId);

        protected abstract void UpdateMiscellaneousOtherObjects(List<string> miscellaneousOtherObjects, string miscellaneousOtherObjectsId);

        /// <summary>
        /// Catch-all for ids that passed the prefix filter but have no case of their own; it gets
        /// the raw text and the id.
        /// </summary>
        protected abstract void TryUpdatingOtherPropertiesOrCommonProperties(String otherProperties, string otherPropertiesId);
    }
}
