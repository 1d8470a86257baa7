namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FileCompare
{
    /// <summary>
    /// These are key names looked up through AppBuilderContext.GetPropertyValue. Changing a value
    /// breaks the lookup of existing settings stored under the old key, and FileComparer reads the
    /// first two keys to find the diff tool and its command line.
    /// </summary>
    public static class AppBuilderContextPropertyNames
    {
        /// <summary>
        /// AppBuilder.exe.config property name that holds the value for the path of the file compare application
        /// This setting is applicable to the version of VS supporting File Compare
        /// </summary>
        public const string FileCompareApplicationPath = "FileCompareAppPath";

        /// <summary>
        /// Property name that holds the name of the command line arguments accepted by the file compare application
        /// </summary>
        public const string FileCompareApplicationCommandLineArgs = "FileCompareAppCommandLine";

        /// <summary>
        /// Property name to get the DisplayModuleRemovalConfirmationDialog 
        /// </summary>
        public const string DisplayModuleRemovalConfirmationDialog = "DisplayModuleRemovalConfirmationDialog";

        /// <summary>
        /// Property name to get the RemoveLowLevelModulesWhenHighLevelModulesAreRemoved
        /// </summary>
        public const string RemoveLowLevelModulesWhenHighLevelModulesAreRemoved = "RemoveLowLevelModulesWhenHighLevelModulesAreRemoved";
    }
}
