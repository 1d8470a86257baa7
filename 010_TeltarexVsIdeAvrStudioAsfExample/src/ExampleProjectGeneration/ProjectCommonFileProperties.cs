namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
    /// <summary>
    /// Kinds and names used when looking up and opening project items through EnvDTE.
    /// </summary>
    public static class ProjectCommonFileProperties
    {
        /// <summary>Kind GUID of a physical folder item.</summary>
        public const string PhysicalFolderKind = "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}";

        /// <summary>Kind GUID of a physical file item.</summary>
        public const string PhysicalFileKind = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";

        public const string CfileExtension = ".c";

        /// <summary>View kind that opens a file in the text editor.</summary>
        public const string TextEditor = EnvDTE.Constants.vsViewKindTextView;
    }
}
