/*
 * Numbered categories a pack file can belong to, with None as the zero default.
 */
namespace Acme.DataModel.Model
{
    public enum AcmeFileCategoryEnum
    {
        None = 0,
        Doc = 1,
        Header = 2,
        Include = 3,
        Library = 4,
        Object = 5,
        Source = 6,
        Image = 7,
        LinkerScript = 8,
        Other = 9,
        SourceAsm = 10,
        DebuggerScript = 11,
    }
}
