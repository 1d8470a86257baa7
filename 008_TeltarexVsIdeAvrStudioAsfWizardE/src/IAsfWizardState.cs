/*
 * State object passed to each page, carrying an extension identifier.
 */
namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    public interface IAsfWizardState
    {
        string ExtensionId { get; set; }
    }
}
