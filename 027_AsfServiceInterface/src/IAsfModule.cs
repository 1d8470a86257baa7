/*
 * Describes one framework module returned by the service's module queries: its identifier, display
 * text, help links, and available, current and default configurations.
 */
using System.Collections.Generic;

namespace Asf.Service.Interface
{
    public interface IAsfModule
    {
        string Id { get; }
        string Caption { get; }
        string Description { get; }
        string HelpUrl { get; }
        string GettingStartedUrl { get; }
        IEnumerable<string> Configurations { get; }
        string CurrentConfiguration { get; }
        string DefaultConfiguration { get; }
    }
}
