namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    /// <summary>
    /// Marks the object through which automated runs drive a wizard.
    /// </summary>
    public interface IAsfWizardAutomation
    {
    }
}
