/*
 * Holds the compiler and linker settings of one build configuration as flat string maps keyed by
 * setting name, for DataContract serialization into the DefaultValues namespace; IsReference keeps
 * shared instances as references in the XML.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Acme.Actions.Toolchain.DefaultToolchainValueGenerator
{
    [DataContract(IsReference = true, Namespace = "DefaultValues")]
    public class Configuration
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Dictionary<string, string> Compiler_dictionary { get; set; }

        [DataMember]
        public Dictionary<string, string> Linker_dictionary { get; set; }

        /// <summary>
        /// Keeps the given dictionaries themselves rather than copies, so later changes to them
        /// show up here.
        /// </summary>
        public Configuration(Dictionary<string, string> cdictionary, Dictionary<string, string> ldictionary, string name)
        {
            Name = name;
            Compiler_dictionary = cdictionary;
            Linker_dictionary = ldictionary;
        }
    }
}
