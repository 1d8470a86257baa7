/*
 * Exposes the WPF Window that hosts a wizard.
 */
using System.Windows;

namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    public interface IHostForm
    {
        Window Window { get; }
    }
}
