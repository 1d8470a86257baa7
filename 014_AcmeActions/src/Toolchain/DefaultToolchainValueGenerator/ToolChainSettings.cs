/*
 * Root of the stored XML: a list of per-configuration settings, written as the Configurations
 * element in the DefaultValues namespace.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Acme.Actions.Toolchain.DefaultToolchainValueGenerator
{
    [DataContract(Name = "Configurations", IsReference = true, Namespace = "DefaultValues")]
    public class ToolChainSettings
    {
        [DataMember]
        public List<Configuration> Configurations { get; set; }
    }
}
