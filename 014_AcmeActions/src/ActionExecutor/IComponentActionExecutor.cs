namespace Acme.Actions.ActionExecutor
{
    /// <summary>
    /// The component action executor.
    /// </summary>
    public interface IComponentActionExecutor
    {
        /// <summary>
        /// Execute the specified project.
        /// </summary>
        /// <param name="project"> The project.</param>
        void Execute(object project);
    }
}
