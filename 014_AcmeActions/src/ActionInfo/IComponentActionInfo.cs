using Acme.Actions.ActionExecutor;

namespace Acme.Actions.ActionInfo
{
    /// <summary>
    /// The component action info.
    /// </summary>
    public interface IComponentActionInfo
    {
        /// <summary>
        /// Gets the value of the action description.
        /// </summary>
        string ActionDescription { get; }

        /// <summary>
        /// Gets the value of the component action exe.
        /// </summary>
        IComponentActionExecutor ActionExecutor { get; }

        /// <summary>
        /// Gets the value of the action type.
        /// </summary>
        ActionType ActionType { get; }
    }
}
