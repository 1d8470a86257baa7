/*
 * Builds and queries a forest of DeviceGroup trees from the device list and per-device group names
 * supplied by an AsfExtensionManager. Build must run before any query; until then the top-level
 * set is empty and every query yields nothing, and a second call adds to the existing trees. For
 * each device, the group-name list is turned into a top-down path. Missing nodes along that path
 * are created, existing ones are reused by name among siblings, and the device is added to the
 * last node. The queries delegate to each top-level tree and concatenate the results.
 */
using System.Collections.Generic;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Asf.Service.Interface;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Device
{
    public class DeviceGroupsStore
    {
        private HashSet<DeviceGroup> topLevelDeviceGroups = new HashSet<DeviceGroup>();
        private AsfExtensionManager pythonInterface;

        internal void Build(AsfExtensionManager extensionManager)
        {
            pythonInterface = extensionManager;
            BuildGroups();
        }

        public IEnumerable<string> GetDevicesInGroup(string groupName)
        {
            return topLevelDeviceGroups.SelectMany(group => group.GetDescendantDevicesInGroup(groupName));
        }

        public IEnumerable<string> GetSubgroupsInGroup(string groupName)
        {
            return topLevelDeviceGroups.SelectMany(group => group.GetDescendantGroups(groupName));
        }

        /// <summary>
        /// Names of the top-level groups themselves are not included, only those below them.
        /// </summary>
        public IEnumerable<string> GetAllSubgroups()
        {
            return topLevelDeviceGroups.SelectMany(group => group.GetDescendantGroups());
        }

        public IEnumerable<IDeviceGroup> GetAllTopLevelGroups()
        {
            return topLevelDeviceGroups;
        }

        private void BuildGroups()
        {
            var deviceService = Teltarex.Studio.Services.ATServiceProvider.DeviceService;
            foreach (var mcuName in pythonInterface.Devices)
            {
                // When the device service is present, devices it cannot resolve are skipped,
                // whether it returns null or throws. With no service, every device is kept.
                if (deviceService != null)
                {
                    try
                    {
                        var device = deviceService.GetDeviceFromName(mcuName);
                        if (device == null)
                        {
                            continue;
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }
                var deviceGroups = pythonInterface.GetGroupNames(mcuName);
                BuildGroups(mcuName, deviceGroups);
            }
        }


        private void BuildGroups(string mcuName, IEnumerable<string> groupNames)
        {
            // Drops the first name and reverses the rest, so the last entry becomes the root.
            // Example: x, C, B, A gives the path A, B, C, and the device lands in C. A list with
            // fewer than two names makes First() in BuildTopLevelGroups throw.
            var hierarchicalGroupNames = groupNames.Skip(1).Reverse();
            var root = BuildTopLevelGroups(hierarchicalGroupNames);
            foreach (var groupName in hierarchicalGroupNames.Skip(1))
            {
                var subGroup = root.ChildGroups.FirstOrDefault(g => g.Name == groupName);
                if (subGroup == null)
                {
                    subGroup = new DeviceGroup { Name = groupName };
                    root.AddSubGroup(subGroup);
                }
                root = subGroup;
            }
            root.AddDevice(mcuName);
        }

        private DeviceGroup BuildTopLevelGroups(IEnumerable<string> hierarchicalGroupNames)
        {
            var rootGroupName = hierarchicalGroupNames.First();
            var root = topLevelDeviceGroups.FirstOrDefault(group => group.Name == rootGroupName);
            if (root == null)
            {
                root = new DeviceGroup { Name = rootGroupName };
                topLevelDeviceGroups.Add(root);
            }
            return root;
        }
    }
}
