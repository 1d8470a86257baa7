/*
 * Describes one example project: identity, display text, categories, related project identifier
 * and board, all settable.
 */
using System.Collections.Generic;

namespace Teltarex.Acme.Server
{
    public interface IExampleProjectInfo
    {
        string Identifier { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        List<string> Categories { get; set; }
        string ProjectIdentifier { get; set; }
        string Board { get; set; }
    }
}
