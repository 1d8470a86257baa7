namespace Teltarex.VsIde.AvrStudio.Asf.Service.Automation
{
    using EnvDTE;
    using Microsoft.VisualStudio.Shell;
    using Teltarex.Studio.Services;
    using System;
    using System.Linq;
    using System.Collections;
    using global::Asf.Service.Interface;
    using Service.Automation;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;

    /// <summary>
    /// Asf Service Automation class.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [global::Asf.Service.Interface.ExcludeFromCoverage]
    public class AsfServiceAutomation
    {
        /// <summary>
        /// The name of the Asf Service Automation object
        /// </summary>
        public const string Name = "AsfService.Automation";

        /// <summary>
        /// The Asf Service Automation object
        /// </summary>
        private static readonly AsfServiceAutomation AsfServiceAutomationObject = new AsfServiceAutomation();

        /// <summary>
        /// Private constructor.
        /// </summary>
        private AsfServiceAutomation()
        {
        }

        /// <summary>
        /// Gets the Asf Service Automation object
        /// </summary>
        public static AsfServiceAutomation Instance
        {
            get
            {
                return AsfServiceAutomationObject;
            }
        }

        /// <summary>
        /// Imports the module to the project using ASF Service.
        /// </summary>
        /// <param name="projectNode">Project root</param>
        /// <param name="moduleId">id of the module</param>
        /// <param name="extensionId">id of the extension the module belongs to</param>
        /// <param name="version">version of the asf content</param>
        public void ImportModuleUsingAsfService(EnvDTE.Project projectNode, string moduleId, string configValue, string extensionId = "", string version = "")
        {
            // Every call fetches the global service and casts it; if the package is not loaded the
            // lookup yields null and the next call throws.
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            service.AddModule(projectNode, extensionId, moduleId, configValue, version);
        }
        /// <summary>
        /// Removes the module from the project using ASF Service.
        /// </summary>
        /// <param name="projectNode">Project root</param>
        /// <param name="moduleId">id of the module</param>
        /// <param name="extensionId">id of the extension the module belongs to</param>
        /// <param name="version">version of the asf content</param>
        public void RemoveModuleUsingAsfService(EnvDTE.Project projectNode, string moduleId, string configValue, string extensionId = "", string version = "")
        {
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            service.RemoveModule(projectNode, extensionId, moduleId, configValue, version);
        }
        /// <summary>
        /// Gets the available modules using ASF Service.
        /// </summary>
        /// <param name="projectNode">Project root</param>
        /// <param name="extensionId">id of the extension the modules belong to</param>
        /// <returns>the comma seperated string of module id</returns>
        public string GetAvailableModulesUsingAsfService(EnvDTE.Project projectNode, string extensionId)
        {
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            var modules = service.GetAvailableModules(projectNode, extensionId);
            return GetStringFromModuleInformation(modules);
        }
        /// <summary>
        /// Gets the selected modules using ASF Service.
        /// </summary>
        /// <param name="projectNode">Project root</param>
        /// <param name="extensionId">id of the extension the modules belong to</param>
        /// <returns>the comma seperated string of module id</returns>
        public string GetSelectedModuleUsingAsfService(EnvDTE.Project projectNode, string extensionId)
        {
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            var modules = service.GetSelectedModules(projectNode, extensionId);
            return GetStringFromModuleInformation(modules);
        }

        private string GetStringFromModuleInformation(IEnumerable<IAsfModule> modules)
        {
            // Returns an empty string for null or no modules, which also keeps the trailing-comma
            // trim below from getting a negative length.
            if (modules == null || modules.Count() == 0)
            {
                return "";
            }
            StringBuilder moduleIDBuilder = new StringBuilder();

            foreach (var module in modules)
            {
                moduleIDBuilder.Append(module.Id);
                moduleIDBuilder.Append(",");
            }
            // Drops the final comma, e.g. ids "a" and "b" build "a,b," and return "a,b".
            return moduleIDBuilder.ToString(0, moduleIDBuilder.Length - 1);
        }
        /// <summary>
        /// Gets the asf versions supported by Asf Service
        /// </summary>
        /// <returns></returns>
        public ArrayList GetAsfVersionsSupported()
        {
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            var versions = service.GetAsfVersionsSupported();
            return new ArrayList(versions.Select(asfVersion => asfVersion.VersionText).ToList());
        }

        /// <summary>
        /// Returns a list of devices in a given devices series.
        /// </summary>
        /// <param name="deviceSeriesName">Device series name</param>
        /// <returns>List of strings containing the device names in the series. Returns an empty list if there are no devices in the series.</returns>
        public ArrayList GetDevicesInSeries(string deviceSeriesName)
        {
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            // A null project is passed, so the lookup goes by series name alone.
            var devices = service.GetDevicesInSeries(null, deviceSeriesName);
            return new ArrayList(devices.ToList());
        }

        /// <summary>
        /// Gets the device groups.
        /// </summary>
        /// <param name="asfVersion">The asf version.</param>
        /// <returns>The list of device groups.</returns>
        public ArrayList GetDeviceGroups(string asfVersion)
        {
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            var groups = service.GetDeviceGroups(asfVersion);
            return new ArrayList(groups.Select(deviceGroup => deviceGroup.Name).ToList());
        }

        /// <summary>
        /// Locates the device group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <returns>The device group.</returns>
        private static IDeviceGroup LocateDeviceGroup(IDeviceGroup group, string groupName)
        {
            // Case-insensitive match; the search is depth-first and returns the first match in
            // subgroup order, or null when no group in the tree matches.
            if (string.Compare(group.Name, groupName, true) == 0)
            {
                return @group;
            }

            return @group.Subgroups.Select(deviceGroup => LocateDeviceGroup(deviceGroup, groupName)).FirstOrDefault(deviceGrp => deviceGrp != null);
        }

        /// <summary>
        /// Gets the device groups.
        /// </summary>
        /// <param name="asfVersion">The asf version.</param>
        /// <param name="deviceGroupName">Name of the device group.</param>
        /// <returns>The device group.</returns>
        public ArrayList GetDeviceGroupsInGroup(string asfVersion, string deviceGroupName)
        {
            List<string> groups = new List<string>();
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            var devicegroups = service.GetDeviceGroups(asfVersion);
            // Only the first top-level tree holding a matching group contributes; later trees are
            // not searched.
            foreach (var deviceGroup in devicegroups)
            {
                var selectedGroup = LocateDeviceGroup(deviceGroup, deviceGroupName);
                if (selectedGroup != null)
                {
                    groups.AddRange(selectedGroup.Subgroups.Select(subgroup => subgroup.Name));
                    break;
                }
            }
            // An unknown group name yields an empty list rather than an error.
            return new ArrayList(groups);
        }

        /// <summary>
        /// Gets the devices in a specific Device Group
        /// </summary>
        /// <param name="asfVersion">The asf version.</param>
        /// <param name="deviceGroupName">Name of the device group.</param>
        /// <returns>Device config string.</returns>
        public ArrayList GetDevicesInGroup(string asfVersion, string deviceGroupName)
        {
            List<string> devices = new List<string>();
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            var devicegroups = service.GetDeviceGroups(asfVersion);
            foreach (var deviceGroup in devicegroups)
            {
                var selectedGroup = LocateDeviceGroup(deviceGroup, deviceGroupName);
                if (selectedGroup != null)
                {
                    // Only the group's direct devices are returned, not those of its subgroups.
                    devices.AddRange(selectedGroup.Devices);
                    break;
                }
            }
            return new ArrayList(devices);
        }

        /// <summary>
        /// Gets the available boards
        /// </summary>
        /// <param name="asfVersion">The asf version.</param>
        /// <returns>The board identifier list</returns>
        public ArrayList GetBoards(string asfVersion)
        {
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            var boards = service.GetBoards(asfVersion);
            // Each entry is "id,caption", e.g. "board1,My Board"; a comma inside the caption makes
            // the split ambiguous for callers.
            return new ArrayList(boards.Select(boardTemplate => boardTemplate.Id + "," + boardTemplate.Caption).ToList()); 
        }

        /// <summary>
        /// Determines whether [is teltarex board] [the specified board identifier].
        /// </summary>
        /// <param name="boardId">The board identifier.</param>
        /// <param name="asfVersion"> ASF Version</param>
        /// <returns>True if it is teltarex board, else false.</returns>
        public bool IsTeltarexBoard(string boardId, string asfVersion)
        {
            // Goes through the static lookup rather than the registered service; a null template
            // for an unknown board would throw here.
            var boardTemplate = AsfService.GetBoardTemplate(boardId, asfVersion);
            return boardTemplate.IsTeltarexBoard;
        }

        /// <summary>
        /// Determines whether [is user board] [the specified board identifier].
        /// </summary>
        /// <param name="boardId">The board identifier.</param>
        /// <param name="asfVersion"></param>
        /// <returns>True if it is user board, else false.</returns>
        public bool IsUserBoard(string boardId, string asfVersion)
        {
            var boardTemplate = AsfService.GetBoardTemplate(boardId, asfVersion);
            return boardTemplate.IsUserBoard;
        }
        /// <summary>
        /// Adds the specified board to the project
        /// </summary>
        /// <param name="project">The project</param>
        /// <param name="boardId">The board identifier.</param>
        public void AddBoard(Project project, string boardId)
        {
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            service.AddBoard(project, boardId);
        }

        /// <summary>
        /// Removes the specified board from the project
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="boardId">The board identifier.</param>
        public void RemoveBoard(Project project, string boardId)
        {
            var service = ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)));
            service.RemoveBoard(project, boardId);
        }

        /// <summary>
        /// Change a module header file configuration using the service
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="contentId">The content id</param>
        /// <param name="moduleId">The module id.</param>
        /// <param name="configValue">The configuration value</param>
        /// <param name="version">The ASF version</param>
        public void ChangeModuleConfiguration(Project project, string contentId, string moduleId, string configValue, string version)
        {
            ModuleSelectionWizardPresenter presenter = null;
            bool isConfigchanged = false;
            // Building the presenter and changing configuration run on the UI thread, and the call
            // blocks until that work finishes.
            if (System.Windows.Application.Current.Dispatcher != null)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    presenter = AsfService.GetPresenter(project, contentId, version);
                    presenter.ChangeConfiguration(moduleId, contentId, configValue, out isConfigchanged);
                });
            }

            // Operations run only when the presenter exists and reported a real change, so an
            // unchanged value triggers no project work.
            if ((presenter != null) && isConfigchanged)
            {
                // Runs synchronously on the calling thread with an empty completion callback.
                presenter.ExecuteOperationsSync((sender, args) => { });

                // Listeners are notified back on the UI thread once the operations are done.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    AsfWizardEventListener.Instance.OnModuleAddedOrRemovedViaService(project.GetProject());
                });
            }
        }

        /// <summary>
        /// Get the ASF version of the project.
        /// </summary>
        /// <param name="project">The project</param>
        /// <returns>The ASF version</returns>
        public string GetAsfVersion(Project project)
        {
            // An unloaded or null project reports an empty version instead of throwing.
            if (project != null && !project.IsProjectUnloaded())
            {
                return project.GetAsfVersion();
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
