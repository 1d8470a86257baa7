// Stand-in for the IDE (Teltarex Studio host): a device of the device service: its description, memories, registers and features.
namespace Teltarex.Studio.Services.Device
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public interface IDevice
    {
        string Name { get; }

        string Family { get; }

        IList<IVariant> Variants { get; }

        IList<IToolDeviceInterface> Interfaces { get; }

        IList<IPropertyGroup> PropertyGroups { get; }

        IList<IAddressSpace> AddressSpaces { get; }

        IList<IPeripheral> Peripherals { get; }

        bool ContainsMemory(string memoryType);

        bool HasInterface(string interfaceName);

        bool HasFeature(FeatureTypes featureTypes);

        ulong GetMemorySize(string memoryType);

        IAddressSpace GetAddressSpace(string addressSpaceType);

        IList<IMemorySegment> GetAddressSpaceSegmentsMerged(string addressSpaceType, string memorySegmentType, bool mergeMirroredMemory);

        IList<IRegisterGroup> GetFuses();

        IList<IRegisterGroup> GetRegister(string registerType);

        Collection<IRegisterGroup> GetRegisterGroupsInNamedModule(string moduleName);
    }
}
