/*
 * Wraps one dynamic Python object, taken from a scripting scope, as an IAsfModule for a given
 * device and toolchain. The constructor classifies the object by comparing its PythonType with the
 * scope's Module, SelectByConfig and SelectByDevice members, and records which device name the
 * object was first seen with. The caption, source file and description are read from the Python
 * object only when first requested, then cached in fields so later reads skip the dynamic call.
 */
using System;
using System.Collections.Generic;
using Asf.Service.Interface;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using IronPython.Modules;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    public partial class Module : IAsfModule
    {
        /// <summary>
        /// Kept so the constructor can compare the object's PythonType against the scope's Module,
        /// SelectByConfig and SelectByDevice members.
        /// </summary>
        readonly dynamic _scope;

        private ModuleInfo _modInfo;
        private string _moduleName;
        private string _fromFile;
        private string _moduledescription;
        private string _helpUrl;
        private string _gettingStartedUrl;
        private string _moduleType;

        private List<string> _oldFormatIds;
        private List<string> _options;
        private List<string> _topLevelDependentModuleIdList;
        private List<string> _completeDependentList;
        private List<string> _include;
        private List<string> _csource;
        private List<string> _buildLinkerScript;
        private List<string> _asmSource;
        private List<string> _buildHeaders;
        private List<string> _moduleConfigRequiredHeaderFiles;
        private List<string> _moduleConfigs;
        private List<string> _apiHeaders;
        private List<string> _userLibraries;
        private List<string> _compilerLibraries;
        private List<string> _defines;
        private List<string> _licenseFiles;
        private List<string> _distributeFiles;
        private List<string> _distributeUserFiles;

        public string Id { get; private set; }
        public string DeviceName { get; private set; }
        public string Toolchain { get; private set; }
        
        public ModuleElementType ModuleElementType { get; private set; }

        private string _currentConfiguration = "";

        public Module(Extension extension, string moduleId, string mcuName, string toolchain, dynamic moduleObject, dynamic scope)
        {
            Extension = extension;
            Id = moduleId;
            DeviceName = mcuName;
            // Lowercased so later comparisons need not care about case; a null toolchain throws
            // here.
            Toolchain = toolchain.ToLower();
            PyObject = moduleObject;

            _scope = scope;

            //--- Single object type: Module
            if (PyObject != null && PyObject.PythonType == _scope.Module)
            {
                // The type attribute is read only for plain Module objects, so _moduleType stays
                // null for the two selector kinds.
                _moduleType = PyObject.type;

                ModuleElementType = ModuleElementType.Module;
            }
            else if (PyObject != null && PyObject.PythonType == _scope.SelectByConfig)
            {
                ModuleElementType = ModuleElementType.SelectByConfig;
            }
            else if (PyObject != null && PyObject.PythonType == _scope.SelectByDevice)
            {
                ModuleElementType = ModuleElementType.SelectByDevice;
            }

            // The first device name seen for a Python object wins; building it again for another
            // device does not overwrite the entry.
            if (PyObject != null && !MapPyModuleObjectToDevice.ContainsKey(PyObject))
            {
                MapPyModuleObjectToDevice[PyObject] = mcuName;
            }
        }

        [Obsolete("Used only during testing")]
        public Module()
        {
            
        }

        #region IAsfModule Members

        /// <summary>
        /// Created once on first access and then reused.
        /// </summary>
        public ModuleInfo ModuleInfo => _modInfo ?? (_modInfo = new ModuleInfo(this));

        public virtual string Caption
        {
            get
            {
                // When the caption is empty, it falls back to Id. If Id is also empty, the Python
                // object is queried again on every read.
                if (string.IsNullOrEmpty(_moduleName))
                {
                    _moduleName = PyObject.caption;

                    if (string.IsNullOrEmpty(_moduleName))
                        _moduleName = Id;
                }
                return _moduleName;
            }
        }

        public string FromFile
        {
            get
            {
                // A null or empty fromfile is not cached, so each read calls into Python again.
                if (string.IsNullOrEmpty(_fromFile))
                    _fromFile = PyObject.fromfile;
                return _fromFile;
            }
        }

        public string Description
        {
            get
            {
                if (string.IsNullOrEmpty(_moduledescription))
                    _moduledescription = PyObject.get_description_summary_text();
                return _moduledescription;
            }
            // Setting null or empty makes the next get reload the summary text from Python.
            set { _moduledescription = value; }
        }

        #endregion
    }
}
