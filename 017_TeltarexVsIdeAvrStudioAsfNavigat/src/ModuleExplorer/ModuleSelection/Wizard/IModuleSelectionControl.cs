using Teltarex.VsIde.AvrStudio.AsfWizardElements;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard
{
    /// <summary>
    /// IModuleSelectionControl is the interface that is assocatiated with a module selection control
    /// </summary>
    public interface IModuleSelectionControl
    {
        /// <summary>
        /// Displays the progress dialog during execution of operations
        /// </summary>
        void DisplayExecutionProgressDialog();

        /// <summary>
        /// Finish the wizard
        /// </summary>
        void FinishWizard();

        /// <summary>
        /// Indicates that the execution has completed
        /// </summary>
        void ExecutionCompleted();

        /// <summary>
        /// Gets reference to the host form that owns the module selection control.
        /// </summary>
        IHostForm HostForm { get;  }
    }
}
