/*
 * String values stored for a module selection: true and false for yes/no choices, and none for a
 * multiple-choice selection.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    public static class ModuleSelectionValues
    {
        public const string BooleanSelectionTrue = "true";

        public const string BooleanSelectionFalse = "false";

        public const string MultipleSelectionFalse = "none";
    }
}
