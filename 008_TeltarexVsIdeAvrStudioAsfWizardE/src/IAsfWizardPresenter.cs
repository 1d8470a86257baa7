namespace Teltarex.VsIde.AvrStudio.AsfWizardElements
{
    /// <summary>
    /// Marks the presenter that holds a wizard's logic behind its pages.
    /// </summary>
    public interface IAsfWizardPresenter
    {
    }
}
