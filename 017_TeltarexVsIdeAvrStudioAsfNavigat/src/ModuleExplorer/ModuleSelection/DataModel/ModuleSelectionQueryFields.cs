/*
 * Names the category labels, module type values and column names from which module-selection
 * filter expressions are built.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DataModel
{
    public static class ModuleSelectionQueryFields
    {
        /// <summary>
        /// A category label arrives as the type filter. The query processor maps only Drivers,
        /// Components and Services to a type value, and every other label adds no type clause.
        /// </summary>
        public const string CategoryAll = "All";
        public const string CategoryDrivers = "Drivers";
        public const string CategoryComponents = "Components";
        public const string CategoryServices = "Services";
        public const string CategoryApplication = "Application";
        public const string CategoryMeta = "Meta";
        public const string CategoryBuildspecific = "Build-specific";
        // new category for "Library"
        public const string CategoryLibrary = "Library";

        /// <summary>
        /// Type values become the quoted right side of a ModuleType equality clause.
        /// </summary>
        public const string ModuleTypeDriver = "Driver";
        public const string ModuleTypeComponent = "Component";
        public const string ModuleTypeService = "Service";
        public const string ModuleTypeApplication = "Application";
        public const string ModuleTypeMeta = "Meta";
        public const string ModuleTypeBuildspecific = "Build-specific";
        // new category for "Library"
        public const string ModuleTypeLibrary = "Library";

        /// <summary>
        /// Column names appear unquoted in the generated expressions, so they must match the
        /// columns of the data being filtered.
        /// </summary>
        public const string ModuleIdField = "ModuleId";
        public const string ModuleNameField = "ModuleName";
        public const string ModuleTypeField = "ModuleType";
        public const string LicenseTypeField = "LicenseType";
        public const string ModuleDescriptionField = "Description";
        public const string EnableLicenseHyperlinkField = "EnableLicenseHyperlink";

        public static string[] QueryFields = 
        {
            ModuleIdField, 
            ModuleNameField,  
            ModuleTypeField, 
            LicenseTypeField,                         
            EnableLicenseHyperlinkField,
            ModuleDescriptionField,
        };
    }
}
