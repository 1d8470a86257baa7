/*
 * Reads a module's configuration choices and dependency lists from its underlying Python module
 * object (PyObject). The two dependency lists are built on first read and cached in fields.
 * CanResolve re-runs selection resolution for the current device and, on success, clears those
 * caches so the next read rebuilds them. ResetOption picks the current configuration from a
 * caller-supplied map and falls back to the default when no entry names a known configuration.
 */
using Asf.Service.Interface;
using IronPython.Runtime;
using System.Collections.Generic;
using System.Linq;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    public partial class Module : IAsfModule
    {
        public Dictionary<string, string> GetConfiguration()
        {
            var tmp = new Dictionary<string, string>();

            var conf_ele = PyObject._get_configuration_from_element();

            // An empty dictionary comes back when the element is missing or its config is not a
            // PythonDictionary.
            if (conf_ele == null)
            {
                return tmp;
            }

            var config = conf_ele.config as PythonDictionary;

            if (config == null)
            {
                return tmp;
            }

            foreach (KeyValuePair<object, object> item in config)
            {
                // Keys are compared by their string form, so two Python keys with the same
                // ToString result make Add throw.
                tmp.Add(item.Key.ToString(), item.Value.ToString());
            }

            return tmp;
        }

        public void ResetOption(Dictionary<string, string> dictionary)
        {
            // Only select-by-config modules that offer at least one configuration are touched.
            if (ModuleElementType == ModuleElementType.SelectByConfig
                && Configurations.Count() > 0)
            {
                var configExists = false;

                foreach (var item in dictionary)
                {
                    // An entry counts if its key equals either Id or ConfigKey; when several
                    // match, the last valid one in enumeration order wins.
                    if (Id != item.Key && ConfigKey != item.Key)
                    {
                        continue;
                    }

                    if (Configurations.Contains(item.Value))
                    {
                        CurrentConfiguration = item.Value;
                        configExists = true;
                    }
                }

                // For example, {Id: "x"} with "x" not in Configurations resets
                // CurrentConfiguration to the default.
                if (!configExists && DefaultConfiguration != null)
                {
                    CurrentConfiguration = DefaultConfiguration;
                }
            }
        }

        public string DefaultConfiguration
        {
            get { return (string)PyObject._get_property("default"); }
        }

        public List<string> TopLevelDependentModuleIDList
        {
            get
            {
                if (_topLevelDependentModuleIdList == null)
                {
                    _topLevelDependentModuleIdList = new List<string>();

                    foreach (var id in PyObject.get_prerequisite_ids(false))
                    {
                        _topLevelDependentModuleIdList.Add(id);
                    }
                }
                return _topLevelDependentModuleIdList;
            }
        }

        public List<string> CompleteDependentList
        {
            get
            {
                if (_completeDependentList == null)
                {
                    _completeDependentList = new List<string>();

                    // Differs from TopLevelDependentModuleIDList only in passing true to
                    // get_prerequisite_ids.
                    foreach (var id in PyObject.get_prerequisite_ids(true))
                    {
                        _completeDependentList.Add(id);
                    }
                }
                return _completeDependentList;
            }
        }

        private void UpdateDependencies()
        {
            // Nulling both fields makes the next read of either property query PyObject again.
            _topLevelDependentModuleIdList = null;
            _completeDependentList = null;
        }

        public bool CanResolve()
        {
            var isResolved = false;

            try
            {
                // Any exception makes the method return false, and the steps after the failing
                // call are skipped.
                PyObject.resolve_all_selections(PyObject.get_configuration(), PyObject.extension.get_mcu(DeviceName));
                // Records the device this Python object was last resolved for.
                MapPyModuleObjectToDevice[PyObject] = DeviceName;
                UpdateDependencies();
                isResolved = true;
            }
            catch
            {
                // ignored
            }

            return isResolved;
        }

        private List<string> GetBuildItems(ref List<string> itemsList, object buildType)
        {
            if (itemsList == null)
            {
                itemsList = new List<string>();
            }

            // Only an empty list is filled. A non-empty one is returned unchanged, so the caller's
            // field passed by ref acts as a cache.
            if (itemsList.Count == 0)
            {
                var itemsIENumerable = PyObject.get_build(buildType, Toolchain, false);

                foreach (var itemImport in itemsIENumerable)
                {
                    // Null and empty entries from get_build are dropped.
                    if (!(!string.IsNullOrEmpty(itemImport)))
                    {
                        continue;
                    }
                    itemsList.Add(itemImport);
                }
            }
            return itemsList;
        }
    }
}
