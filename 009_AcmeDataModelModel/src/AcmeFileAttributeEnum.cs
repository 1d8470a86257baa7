/*
 * Numbered kinds of attribute that a pack file can carry.
 */
namespace Acme.DataModel.Model
{
    public enum AcmeFileAttributeEnum
    {
        None = 0,
        Config = 1,
        Template = 2,
        Interface = 3,
        Linkerscript = 4,
        Doc = 5,
        Startup = 6,
    }
}
