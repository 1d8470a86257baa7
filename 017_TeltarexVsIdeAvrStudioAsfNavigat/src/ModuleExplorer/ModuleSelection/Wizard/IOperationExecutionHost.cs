using System;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard
{
    /// <summary>
    /// IOperationExecutionHost invokes action object on particular working thread 
    /// </summary>
    public interface IOperationExecutionHost
    {
        /// <summary>
        /// Invokes the specified action object on this dispachter's working thread
        /// </summary>
        /// <param name="invokeAction">Action that should be invoked on this dispatcher's working thread.</param>
        void Invoke(Action invokeAction);
    }
}
