namespace Fdk.VsixGenerator
{
    using Asf.Service.Interface;

    /// <summary>
    /// Guids and other Emvdte Constants,moved from extensibility namespace
    /// </summary>
    [ExcludeFromCoverage]
    abstract class EnvDteConstants
    {
        // These are values for a ProjectItem.Kind property to indicate that the project item is a physical file or folder. These GUID are taken from the PROJECTKIND enum defined in PrjConst.h. The GUID value doesn't represent the kind of project item but rather a category of the base type of the project item.
        public const string vsProjectItemKindPhysicalFolder = "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}";
        /// <summary>
        /// Compare ProjectItem.Kind against these strings with a case-insensitive comparison, since
        /// the shell may report the GUID in a different letter case.
        /// </summary>
        public const string vsProjectItemKindPhysicalFile = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";
    }
}
