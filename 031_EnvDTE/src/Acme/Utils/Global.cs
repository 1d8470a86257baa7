namespace Acme.Utils
{
    /// <summary>
    /// Names shared by the START importer parts.
    /// </summary>
    public static class Global
    {
        /// <summary>Project sub-folder that holds the copied START files (.atstart, env_conf).</summary>
        public static string AcmeFolderName = "TeltarexStart";
        /// <summary>Name of the IDE as env_conf files name it; the importer changes it from the installed toolchains.</summary>
        public static string IdeName = "Teltarex Studio";
        public static string ProductName = "Teltarex Start";
        public static string TeltarexStartGeneratorId = "TeltarexStart";
    }
}
