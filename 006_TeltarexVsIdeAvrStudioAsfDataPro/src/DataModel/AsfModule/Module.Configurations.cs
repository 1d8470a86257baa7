/*
 * Lists and applies a module's configuration options through its Python object, keyed to the
 * current device's MCU. The Configurations getter fills a cached list from the Python sub-ids, and
 * only for SelectByConfig elements. The CurrentConfiguration setter pushes a chosen option, or a
 * device change, into the Python configuration. It then resolves all selections for the device's
 * MCU and records the device in MapPyModuleObjectToDevice. Finally it calls UpdateDependencies,
 * and any failure becomes a warning status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using IronPython.Runtime;
using Asf.SourceControlManager;
using IronPython.Runtime.Operations;
using Teltarex.Studio.Services;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Asf.Service.Interface;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    public partial class Module :IAsfModule
    {

        public IEnumerable<string> Configurations
        {
            get
            {
                // Once _options exists, this getter returns it as is and does not query Python
                // again.
                if (_options == null)
                {
                    // The list stays empty if the object has no sub-ids or the element type is not
                    // SelectByConfig.
                    _options = new List<string>();
                    if (PyObject.has_subids())
                    {
                        //add options.
                        if (ModuleElementType == ModuleElementType.SelectByConfig)
                        {
                            // The options depend on the MCU found from DeviceName.
                            dynamic subIds = PyObject.get_subids(true, PyObject.extension.get_mcu(DeviceName));
                            foreach (var opt in subIds)
                            {
                                _options.Add(opt);
                            }
                        }

                    }
                }
                return _options;
            }
        }

        public string CurrentConfiguration
        {
            get
            {
                return _currentConfiguration;
            }
            set
            {
                try
                {
                    // This starts true when the map holds a different device for this Python
                    // object, so a device change forces a reapply even if the value is unchanged.
                    bool modified = false;

                    //Check if the existing device is modifed for the module, if device is modified for the module then set every configuration as the new device.
                    modified = MapPyModuleObjectToDevice.ContainsKey(PyObject) && MapPyModuleObjectToDevice[PyObject] != DeviceName;

                    if (ModuleElementType == ModuleElementType.SelectByConfig)
                    {
                        //Update the value if the vector has the selected configuration.
                        if (value != null && value != _currentConfiguration && Configurations.Contains(value))
                        {
                            // A value that is null, equal to the current one, or not in
                            // Configurations is ignored.
                            _currentConfiguration = value;
                            modified = true;
                        }
                        // This is checked again because after a device change the stored
                        // configuration may not be a valid option.
                        if (modified && Configurations.Contains(_currentConfiguration))
                        {
                            //this will take care of setting the option.
                            var e = (dynamic)PyObject._get_configuration_from_element();
                            e.set_config(PyObject.name, _currentConfiguration);
                            PyObject.resolve_all_selections(e, PyObject.extension.get_mcu(DeviceName));
                            // Recording the device here means a later set with the same device and
                            // value does nothing.
                            MapPyModuleObjectToDevice[PyObject] = DeviceName;
                            UpdateDependencies();
                        }

                    }
                    else if (modified)
                    {
                        //this will take care of setting the option.
                        var e = (dynamic)PyObject.get_configuration();
                        // For other element types, only a device change triggers re-resolution,
                        // and the value is not used.
                        PyObject.resolve_all_selections(e, PyObject.extension.get_mcu(DeviceName));
                        MapPyModuleObjectToDevice[PyObject] = DeviceName;
                        UpdateDependencies();
                    }
                }
                catch (Exception e)
                {
                    var message = string.Format("Exception occured while trying to set option - {0} for module -{1}", value, Id) +
                                  Environment.NewLine;
                    message += e.Message + Environment.NewLine;
                    // The exception is not rethrown; if the status service is missing, it is
                    // dropped silently.
                    var statusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                    if(statusReportService != null)
                        statusReportService.ReportStatus(new Status(14000, StatusSeverity.Warning, message));
                }
            }
        }
    }


}
