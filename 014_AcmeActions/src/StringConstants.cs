/*
 * Holds shared string constants: XPath-style element paths, node names and environment
 * configuration file names.
 */
namespace Acme.Actions
{
    public static class StringConstants
    {
        public const string CONFIGURATIONSXPATH = "/environment/configurations";
        /// <summary>
        /// Extends the configurations path by one step, selecting each configuration element
        /// beneath it.
        /// </summary>
        public const string CONFIGURATIONXPATH = "/environment/configurations/configuration";
        /// <summary>
        /// These names have no leading slash, so as XPath they select relative to a chosen node.
        /// </summary>
        public const string COMPILERCONFIGPATH = "compiler-config";
        public const string LINKERCONFIGPATH = "linker-config";
        public const string STUDIOENVCONFIGFILE = "TeltarexStart_Studio.env_conf";
        public const string STARTENVCONFIGFILE = "TeltarexStart.env_conf";
        public const string CONFIGOPTIONSPATH = "option";
        public const string OPTIONVALUEPATH = "value";
    }

}
