/*
 * Wraps a dynamic Python project object and a Python scope so C# callers can read project data,
 * compile files, toolchain settings, prerequisites and build events. Most members forward directly
 * to an attribute or method on the project object or on its nested project attribute. C# enum
 * values are turned into Python class objects by reading the attribute of the matching name from
 * the scope. The only state is the two references given to the constructor.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using IronPython.Runtime;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
    public class ProjectGenerator : IProjectGenerator
    {
        /// <summary>
        /// Python object that all project queries go through; its own project attribute serves the
        /// prerequisite and configuration lookups.
        /// </summary>
        readonly dynamic _project;
        /// <summary>
        /// Source of Python class objects, read by attribute name in both GetPythonType overloads.
        /// </summary>
        readonly dynamic _scope;
        
        public ProjectGenerator(dynamic project, dynamic scope)
        {
            _project = project;
            _scope = scope;
        }

        public PythonDictionary ProjectToolchainSettings
        {
            get { return _project.project_toolchain_settings; }
        }

        /// <summary>
        /// The enum is mapped to its scope class by the private overload, and that class is what
        /// get_build_from_export receives.
        /// </summary>
        public dynamic GetBuildFromExport(BuildType buildType)
        {
            return _project.get_build_from_export(GetPythonType(buildType));
        }

        public void GetProjectData()
        {
            _project._get_project_data();
        }

        public PythonDictionary GetCompileFiles()
        {
           return _project.get_compile_files();
        }

        public PythonTuple GetToolchainConfiguration()
        {
            return _project.get_toolchain_configuration();
        }

        public PythonList GetPrerequisites(bool val, bool includeProject)
        {
            // When includeProject is true, the list returned here is changed in place: the inner
            // project object is appended after the prerequisites.
            dynamic prerequisites = _project.project.get_prerequisites(val);
            if (includeProject)
            {
                prerequisites.Add(_project.project);
            }

            return prerequisites;
        }

        public PythonList GetApiModulesFiles(dynamic pymodules)
        {            
            return _project._get_api_modules_files(pymodules).items();
        }
        
        public string GenerateAsfHeaderContent(string asfHeaderTemplate)
        {
            // The first argument is always null, and the template goes in as the second argument.
            return _project._generate_asf_header_content(null, asfHeaderTemplate);
        }
        
        public string GetFrameworkConfig()
        {
            return _project.get_framework_config();
        }

        public PythonDictionary GetProjectConfiguration()
        {
            // The as cast yields null when config is not a PythonDictionary.
            return _project.project.get_configuration().config as PythonDictionary;
        }

        public object GetPythonType(PythonTypes pythonType)
        {
            switch (pythonType)
            {
                case PythonTypes.SelectByConfig:
                    return _scope.SelectByConfig;
                    
                case PythonTypes.SelectByDevice:
                    return _scope.SelectByDevice;
                        
                case PythonTypes.Module:
                    return _scope.Module;   
                    
                case PythonTypes.Project:
                    return _scope.Project;
            }

            // Enum values without a case fall through to an empty string, so callers get a string
            // and not a type object.
            return string.Empty;
        }
        
        public string GetBuildEvent(string configuration, string buildEvent)
        {
            // An empty string is returned when the configuration key is missing, when its value is
            // not a dictionary, or when the event key is missing. For example, asking for a
            // configuration that has no entry returns an empty string.
            var buildEvents = (PythonDictionary)_project.project_build_events;
            if (!buildEvents.ContainsKey(configuration))
            {
                return string.Empty;
            }

            var dict = buildEvents[configuration] as PythonDictionary;
            if (dict == null || !dict.ContainsKey(buildEvent))
            {
                return string.Empty;
            }

            // ToString turns whatever Python value is stored into text.
            return dict[buildEvent].ToString();
        }

        /// <summary>
        /// Maps each BuildType to the scope attribute of the same name, and unmatched values yield
        /// an empty string.
        /// </summary>
        dynamic GetPythonType(BuildType buildType)
        {
            switch (buildType)
            {
                case BuildType.BuildCompilerLibrary:
                    return _scope.BuildCompilerLibrary;

                case BuildType.BuildLinkerScript:
                    return _scope.BuildLinkerScript;

                case BuildType.BuildDistributeFile:
                    return _scope.BuildDistributeFile;

                case BuildType.BuildDistributeUserFile:
                    return _scope.BuildDistributeUserFile;

                case BuildType.BuildHeader:
                    return _scope.BuildHeader;

                case BuildType.BuildInclude:
                    return _scope.BuildInclude;

                case BuildType.BuildAssembly:
                    return _scope.BuildAssembly;

                case BuildType.BuildC:
                    return _scope.BuildC;

                case BuildType.BuildDefine:
                    return _scope.BuildDefine;

                case BuildType.BuildUserLibrary:
                    return _scope.BuildUserLibrary;
            }

            return string.Empty;
        }
    }
}
