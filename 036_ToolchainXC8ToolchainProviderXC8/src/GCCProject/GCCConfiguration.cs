/*
 * Holds the settings of one build configuration: its name, its toolchain options, pre- and
 * post-build commands and an output path. Every string property starts empty, and its setter
 * ignores null or empty values, so a value once set can't be cleared by assigning an empty one.
 * Toolchain options start as a fresh options object whose string form is empty, and that setter
 * accepts any value, null included.
 */
using Teltarex.Studio.Extensibility.Toolchain;

namespace Toolchain.XC8ToolchainProvider.XC8Common.GCCProject
{
    public class GCCConfiguration
    {
        private ProjectToolchainOptions toolchainOptions;
        private string configName = string.Empty;        
        private string preBuildEventCommand = string.Empty;
        private string postBuildEventCommand = string.Empty;
        private string outputPath = string.Empty;
        
        public GCCConfiguration()
        {
            toolchainOptions = new GCCProjectToolchainOptions();            
        }

        public string ConfigName
        {
            get
            {
                return this.configName;
            }

            set
            {
                // A null or empty value keeps the previous name. For example, setting "Debug" and
                // then "" leaves "Debug".
                if (!string.IsNullOrEmpty(value))
                {
                    this.configName = value;
                }
            }
        }

        public ProjectToolchainOptions ToolchainOptions
        {
            get
            {
                return toolchainOptions;
            }

            // Unlike the string properties, there is no guard here, so assigning null makes the
            // getter return null.
            set
            {
                this.toolchainOptions = value;
            }
        }
       
        public string PreBuildEventCommand
        {
            get
            {
                return preBuildEventCommand;
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.preBuildEventCommand = value;
                }
            }
        }

        public string PostBuildEventCommand
        {
            get
            {
                return postBuildEventCommand;
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.postBuildEventCommand = value;
                }
            }
        }

        public string OutputPath
        {
            get
            {
                return outputPath;
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.outputPath = value;
                }
            }
        }
        
    }
}
