/*
 * Kinds of action that can be applied to a file.
 */
namespace Acme.DataModel.Model
{
    public enum FileActionType
    {
        File,
        Include,
        SymbolDefine,
        Copy,
    }
}
