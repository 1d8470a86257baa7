
namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration.ProjectTemplateExecutor
{
    /// <summary>
    /// Interface provides method to execute template wizard specific operations
    /// </summary>
    public interface IProjectTemplateExecutor
    {
        /// <summary>
        /// Method to execute the Wizard steps to add module, copy bundle files and set toolchain
        /// </summary>
        /// <param name="exceptionTrace">
        /// In case of any errors, exception trace will be set in this parameter.
        /// For success, it would be <c>null</c>.
        /// </param>
        void Execute(out string exceptionTrace);
    }
}
