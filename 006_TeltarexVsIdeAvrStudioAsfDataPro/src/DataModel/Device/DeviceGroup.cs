/*
 * Models a tree of named device groups in which each node holds a set of device names and a set of
 * child nodes, and AddSubGroup links a child back to its parent. The query methods walk the tree
 * recursively through LINQ, so results are built lazily and reflect the tree as it is when
 * enumerated, not when the method was called. A search by name stops at the first matching group
 * on each branch and returns that group's whole subtree, and results from separate branches are
 * concatenated.
 */
using System.Collections.Generic;
using System.Linq;
using Asf.Service.Interface;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Device
{
    public class DeviceGroup : IDeviceGroup
    {
        private readonly HashSet<string> _devices = new HashSet<string>();
        /// <summary>
        /// DeviceGroup does not override Equals, so this set tells children apart by reference. Two
        /// children with the same name can coexist unless the caller checks names first, as
        /// DeviceGroupsStore does.
        /// </summary>
        private readonly HashSet<DeviceGroup> _subGroups  = new HashSet<DeviceGroup>();

        public IEnumerable<DeviceGroup> ChildGroups
        {
            get
            {
                return _subGroups;
            }
        }

        public string Name { get; set; }

        public IEnumerable<IDeviceGroup> Subgroups { 
            get {
                return ChildGroups; 
            } 
        }

        public IEnumerable<string> Devices
        {
            get
            {
                return _devices;
            }
        }

        public DeviceGroup Parent { get; private set; }

        internal void AddDevice(string mcuName)
        {
            // A device name that is already present is silently ignored by the set.
            _devices.Add(mcuName);
        }

        internal void AddSubGroup(DeviceGroup group)
        {
            _subGroups.Add(group);
            group.Parent = this;
        }

        /// <summary>
        /// Returns the direct child names first, then each child's own descendants; this group's
        /// own name is not included. Example: A with child B, where B has child C, gives B, C.
        /// </summary>
        public IEnumerable<string> GetDescendantGroups()
        {
            return _subGroups.Select(g => g.Name).Concat(GetDescendantGroupsInSubGroups());
        }

        public IEnumerable<string> GetDescendantGroups(string groupName)
        {
            // On a match, this group's name leads the result, followed by all its descendant
            // names.
            if (Name == groupName)
            {
                return new[] { Name }.Concat(GetDescendantGroups());
            }
            return _subGroups.SelectMany(group => group.GetDescendantGroups(groupName));
        }

        public IEnumerable<string> GetDescendantDevices()
        {
            return _devices.Concat(GetDescendantDevicesInSubGroups());
        }

        public IEnumerable<string> GetDescendantDevicesInGroup(string groupName)
        {
            if (groupName == Name)
            {
                return GetDescendantDevices();
            }
            return _subGroups.SelectMany(group => group.GetDescendantDevicesInGroup(groupName));
        }

        private IEnumerable<string> GetDescendantDevicesInSubGroups()
        {
            return _subGroups.SelectMany(group => group.GetDescendantDevices());
        }

        private IEnumerable<string> GetDescendantGroupsInSubGroups()
        {
            return _subGroups.SelectMany(group => group.GetDescendantGroups());
        }
    }
}
