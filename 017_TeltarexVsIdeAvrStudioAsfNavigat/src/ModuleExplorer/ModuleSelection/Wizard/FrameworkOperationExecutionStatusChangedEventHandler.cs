namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard
{
    /// <summary>
    /// FrameworkOperationExecutionStatusChangedEventHandler is the event handler that gives updates for operation execution status
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="eventArgs">FrameworkWizardOperationExecutionStatusEventArgs</param>
    public delegate void FrameworkOperationExecutionStatusChangedEventHandler(object sender, FrameworkWizardOperationExecutionStatusEventArgs eventArgs);
}
