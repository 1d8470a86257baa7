using System;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
    /// <summary>
    /// Enum corresponding to name of build phase
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Update the 'Compier library list' for the global toolchain settings based on Example project
        /// approach which is a 'subset' of Libraries associated with the modules.
        /// </summary>
        BuildCompilerLibrary = 0,

        /// <summary>
        /// Update the 'Primary linker script' for the global toolchain settings.
        /// </summary>
        BuildLinkerScript = 1,

        /// <summary>
        /// Update the 'Additional deployment files' for the global toolchain settings.
        /// </summary>
        BuildDistributeFile = 2,

        /// <summary>
        /// Update the 'Additional deployment files which user will edit and not be overwritten after version upgrade' for the global toolchain settings.
        /// </summary>
        BuildDistributeUserFile = 3,

        /// <summary>
        /// Update the 'Include paths which needs to be exposed to the user (to add new files) including their sub directories' for the global toolchain settings.
        /// </summary>
        BuildHeader = 4,

        /// <summary>
        /// Update the 'Add include paths' for the global toolchain settings.
        /// </summary>
        BuildInclude = 5,

        /// <summary>
        /// Update the 'Assembler Files' and 'Additional includes' for the files specific toolchain settings
        /// </summary>
        BuildAssembly = 6,

        /// <summary>
        /// Update the 'C Files' and 'Additional includes' for the files specific toolchain settings
        /// </summary>
        BuildC = 7,

        /// <summary>
        /// Update the 'Preprocessor definitions' for the global toolchain settings.
        /// </summary>
        BuildDefine = 8,

        /// <summary>
        /// Update the 'User library list' for the global toolchain settings based on Example project
        /// approach which is a 'subset' of Libraries associated with the modules.
        /// </summary>
        BuildUserLibrary = 9

    }
}
