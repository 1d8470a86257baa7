using System;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard
{
    /// <summary>
    /// Class for sharing the operation execution status event information.
    /// </summary>
    public class FrameworkWizardOperationExecutionStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Carries a progress percentage and a status text; the values are stored without any range
        /// check.
        /// </summary>
        public FrameworkWizardOperationExecutionStatusEventArgs(int percentCompleted, string statusText)
        {
            PercentCompleted = percentCompleted;
            StatusText = statusText;
        }

        /// <summary>
        /// Returns the execution progress in terms of percantages.
        /// </summary>
        public int PercentCompleted { get; private set; }

        public string StatusText { get; private set; }
    }
}
