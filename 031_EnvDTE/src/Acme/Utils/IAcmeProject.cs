/*
 * Contract for a wrapper around an EnvDTE Project: a settable Project, read-only names and device
 * name, a configuration check, two file-path getters and a property lookup by name.
 */
using EnvDTE;

namespace Acme.Utils
{
    public interface IAcmeProject
    {
        Project Project { get; set; }
        string FullName { get; }
        string Name { get; }
        string SolutionName { get; }
        string DeviceName { get; }
        bool HasConfiguration();

        string GetGpdscFilePath();
        string GetAtStartFilePath();
        string GetProjectPropertyValue(string propertyName);
    }
}
