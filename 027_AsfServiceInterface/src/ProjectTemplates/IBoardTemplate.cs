/*
 * Extends a project template with a board vendor and origin flags.
 */
namespace Asf.Service.Interface.ProjectTemplates
{
    public interface IBoardTemplate : IProjectTemplate
    {
        string BoardVendor { get; }
        bool IsTeltarexBoard { get; }
        bool IsUserBoard { get; }
    }
}
