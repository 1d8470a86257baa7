/*
 * Window contract the wizard control uses to set the title and close with a finished flag.
 */
using System.Windows;

namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    public interface IAsfWizardHostForm : IHostForm
    {
        string Title { get; set; }
        void CloseForm(bool isFinished);
        void Initialize();
    }
}
