/*
 * Routes each single-valued ASF toolchain property to the setter for the tool section its key
 * names, for toolchains without a template provider. Update walks the string dictionary and tests
 * each key, in a fixed order, for substrings such as "avrgcc.compiler", "armgcc.linker" or
 * "avr32gcc.preprocessingassembler". It hands the whole key/value pair to the matching
 * AsfProjectToolchainPropertiesSetter method, which receives the same toolchainOptions object for
 * every pair.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFToolchainSettings
{
    using Teltarex.Studio.Extensibility.Toolchain;
    using System;
    using System.Collections.Generic;

    internal class CustomToolchainOptionsUpdater : ToolchainOptionsUpdater
    {
        public CustomToolchainOptionsUpdater(IToolchain toolchain, string language, string deviceName)
            : base(toolchain, language, deviceName)
        {
        }

        public override void Update(ref ProjectToolchainOptions toolchainOptions, Dictionary<string, string> properties, Dictionary<string, IList<string>> settableListProperties)
        {
            // The first matching branch wins. A key that matches none of the substrings is skipped
            // without error, such as one containing "avrgcc.preprocessingassembler", since no
            // avrgcc branch exists for that section.
            foreach (KeyValuePair<string, string> keyValue in properties)
            {
                string key = keyValue.Key;

                // IndexOf finds the substring anywhere in the key, so a key with text before the
                // tool name, e.g. "x.avrgcc.compiler.opt", still matches.
                if (key.IndexOf("avrgcc.compiler") != -1 ||
                    key.IndexOf("avr32gcc.compiler") != -1 ||
                    key.IndexOf("armgcc.compiler") != -1)
                {
                    AsfProjectToolchainPropertiesSetter.SetCompilerProperties(toolchainOptions, keyValue);
                }
                else if (key.IndexOf("avrgcc.linker") != -1 ||
                         key.IndexOf("avr32gcc.linker") != -1 ||
                         key.IndexOf("armgcc.linker") != -1)
                {
                    AsfProjectToolchainPropertiesSetter.SetLinkerProperties(toolchainOptions, keyValue);
                }
                else if (key.IndexOf("avrgcc.assembler") != -1 ||
                         key.IndexOf("avr32gcc.assembler") != -1 ||
                         key.IndexOf("armgcc.assembler") != -1)
                {
                    AsfProjectToolchainPropertiesSetter.SetAssemblerProperties(toolchainOptions, keyValue);
                }
                else if (key.IndexOf("avr32gcc.preprocessingassembler") != -1 ||
                         key.IndexOf("armgcc.preprocessingassembler") != -1)
                {
                    AsfProjectToolchainPropertiesSetter.SetPreprocessingAssemblerProperties(toolchainOptions, keyValue);
                }
                else if (key.IndexOf("avrgcc.archiver") != -1 ||
                         key.IndexOf("avr32gcc.archiver") != -1 ||
                         key.IndexOf("armgcc.archiver") != -1)
                {
                    AsfProjectToolchainPropertiesSetter.SetArchiverProperties(toolchainOptions, keyValue);
                }
                else if (key.IndexOf("armgcc.common") != -1)
                {
                    // Only ARM keys have a common section, so keys containing "avrgcc.common" or
                    // "avr32gcc.common" fall through every branch and are ignored.
                    AsfProjectToolchainPropertiesSetter.SetArmCommonProperties(toolchainOptions, keyValue);
                }
            }
        }
    }
}
