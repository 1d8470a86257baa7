namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
    using IronPython.Runtime;

    /// <summary>
    /// Type of the python data structure used in the project generation process.
    /// </summary>
    public enum PythonTypes
    {
        /// <summary>
        /// Python type select by config.
        /// </summary>
        SelectByConfig = 0,

        /// <summary>
        /// Python type select by device
        /// </summary>
        SelectByDevice = 1,

        /// <summary>
        /// Python type Module
        /// </summary>
        Module = 2,

        /// <summary>
        /// Python type project
        /// </summary>
        Project = 3
    }

    public interface IProjectGenerator
    {
        PythonDictionary ProjectToolchainSettings { get; }

        /// <summary>
        /// The result comes from the script export for one build phase, so its shape depends on the
        /// phase and callers must cast it per BuildType.
        /// </summary>
        object GetBuildFromExport(Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration.BuildType buildType);

        void GetProjectData();

        PythonDictionary GetCompileFiles();

        /// <summary>
        /// Returns the per-file compile settings as a Python dictionary, so callers handle script
        /// data directly rather than .NET collections.
        /// </summary>
        PythonTuple GetToolchainConfiguration();

        /// <summary>
        /// The recursive flag decides whether prerequisites of prerequisites are walked, and
        /// includeProject adds the project itself to the list.
        /// </summary>
        PythonList GetPrerequisites(bool recursive, bool includeProject);

        PythonList GetApiModulesFiles(object pymodules);

        string GenerateAsfHeaderContent(string asfHeaderTemplate);

        string GetFrameworkConfig();

        PythonDictionary GetProjectConfiguration();

        /// <summary>
        /// Return the python data structure based on the PythonTypes enum which is used during the project generation process.
        /// </summary>
        ///<returns> The python data structure is an object</returns>
        object GetPythonType(Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration.PythonTypes pythonType);

        /// <summary>
        /// Both the configuration and the build event are passed by name as strings.
        /// </summary>
        string GetBuildEvent(string configuration, string buildEvent);

    }
}
