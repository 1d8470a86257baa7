/*
 * Exposes a device name and a project file name as read-only strings.
 */
namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    public interface IAsfWizardHostFormPresenter
    {
        string DeviceName { get; }
        string ProjectFileName { get; }
    }
}
