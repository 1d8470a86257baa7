/*
 * Holds the fields shared by project templates, which IBoardTemplate extends with board details
 * such as the vendor.
 */
namespace Asf.Service.Interface.ProjectTemplates
{
    public interface IProjectTemplate
    {
        string Id { get; }
        string Caption { get; }
        string Name { get; }
        string Description { get; }
        string Device { get; }
        string HelpUrl { get; }
        string HelpPath { get; }
        string DeviceSeries { get; }
    }
}
