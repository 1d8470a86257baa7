/*
 * Models one device part described by an XML file, identified by its lower-cased file name, and
 * answers queries about its memories, address spaces, register groups, debug interfaces and
 * features. Memory queries filter the segments of every address space, pass them through the
 * segment helpers, then sum or return them. Register queries look up peripheral modules by name,
 * and the peripheral list is filled by Parsers.V3Parser the first time Peripherals or a register
 * query needs it. Feature flags are computed from family, name, property groups and fuse bitfields
 * on the first HasFeature call and kept in a field.
 */
namespace Teltarex.VsIde.AvrStudio.Services.DeviceService
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;

    using Teltarex.Studio.Services.Device;

    internal class Device : IDevice
    {
        /// <summary>
        /// Cached feature flags; the value None doubles as "not yet resolved", so a device that
        /// resolves to no features is recomputed on every HasFeature call.
        /// </summary>
        private FeatureTypes supportedFeatures;
        /// <summary>
        /// Backing store for Peripherals, assigned by the internal setter, which may be called from
        /// the advanced parse.
        /// </summary>
        private IList<IPeripheral> peripherals;
        /// <summary>
        /// Set before the advanced parse starts, so the parse runs at most once, even if it throws
        /// or re-enters through Peripherals.
        /// </summary>
        private bool lazyParsingStarted;

        /// <summary>
        /// Stores its own list built from addressSpaces by ToList, so later changes to the caller's
        /// sequence do not show here.
        /// </summary>
        public Device(string partDescriptionFile, IEnumerable<IAddressSpace> addressSpaces)
        {
            this.DeviceDescriptionFile = partDescriptionFile;

            FileInfo fileInfo = new FileInfo(partDescriptionFile);
            // Lower-casing before Replace makes the extension removal case-insensitive, e.g.
            // "ATmega328P.XML" becomes "atmega328p"; every ".xml" in the name is removed, not only
            // a trailing one.
            this.Name = fileInfo.Name.ToLower().Replace(".xml", string.Empty);
            this.AddressSpaces = addressSpaces.ToList();
        }

        /// <summary>
        /// Leaves AddressSpaces and the other lists null until the internal setters assign them, so
        /// memory and address-space queries need those set first.
        /// </summary>
        public Device(string partDescriptionFile)
        {
            this.DeviceDescriptionFile = partDescriptionFile;

            FileInfo fileInfo = new FileInfo(partDescriptionFile);
            this.Name = fileInfo.Name.ToLower().Replace(".xml", string.Empty);
        }

        /// <summary>
        /// Only used for device database tests!
        /// </summary>
        internal Device()
        {
        }

        public uint Signature { get; internal set; }

        public uint JtagId { get; internal set; }

        public string FromRevision { get; internal set; }

        public string ToRevision { get; internal set; }

        public string Architecture { get; internal set; }

        public string Family { get; internal set; }

        public string Series { get; internal set; }

        public string Name { get; internal set; }

        public IList<IVariant> Variants { get; internal set; }

        public IList<IToolDeviceInterface> Interfaces { get; set; }

        public IList<IPropertyGroup> PropertyGroups { get; internal set; }

        public IList<IAddressSpace> AddressSpaces { get; internal set; }

        public IList<IPeripheral> Peripherals
        {
            get 
            {
                // Triggers the one-time advanced parse before returning the backing field.
                this.RunLazyParsing();
                return this.peripherals; 
            }

            internal set
            {
                this.peripherals = value;
            }
        }

        public string DeviceDescriptionFile { get; set; }

        // This property is not part of the interface as it isn't generally 
        // applicable, any many devices would have a null list for this property!
        internal List<Module> Modules { get; set; }

         public bool ContainsMemory(string memoryType)
         {
             // True when the merged size of matching internal, non-mapped segments is nonzero; a
             // type with no segments sums to 0 and gives false.
             return this.GetMemorySize(memoryType) != 0;
         }

        public bool HasInterface(string interfaceName)
        {
            // Interface names are matched by exact, case-sensitive Equals after upper-casing, so
            // only interfaces stored in upper case can match; any name containing JTAG, e.g.
            // "xmega_jtag", is reduced to "JTAG".
            interfaceName = interfaceName.ToUpper();

            if (interfaceName.Contains("JTAG"))
            {
                interfaceName = "JTAG";
            }

            return this.Interfaces.Any(module => module.Name.Equals(interfaceName));
        }

        public bool HasRegister(string registerType)
        {
            // Register types not handled by GetRegister yield an empty list and so false.
            return this.GetRegister(registerType).Count > 0;
        }

        public bool HasFeature(FeatureTypes featureTypes)
        {
            // Resolution is lazy; None means nothing cached yet.
            if (this.supportedFeatures == FeatureTypes.None)
            {
                this.ResolveSupportedFeatures();
            }

            // Every requested bit must be set, e.g. Debugging|FlashBanking fails if only Debugging
            // is supported; asking for None always returns true.
            return (this.supportedFeatures & featureTypes) == featureTypes;
        }

        public ulong GetMemorySize(string memoryType)
        {
            // External segments are dropped before any size is computed.
            IEnumerable<IMemorySegment> memorySegments = this.GetAllNonMappedSegmentsOfType(memoryType).Where(segment => !segment.IsExternal);

            // For data memory, IRAM segments take priority: if any exist, their summed size is
            // returned unmerged and all other data segments are ignored.
            if (memoryType == "data")
            {
                bool isIramPresent;
                ulong iramSize = GetIramSizeIfPresent(memorySegments, out isIramPresent);

                if (isIramPresent)
                {
                    return iramSize;
                }
            }
            
            if (memorySegments != null)
            {
                memorySegments = MemorySegmentHelper.MergeOverlappingAndNeighbouringSegments(memorySegments, null);
            }

            // Sums the sizes of the merged segments starting from 0, so an empty sequence gives 0.
            return memorySegments == null ? 0 : memorySegments.Aggregate<IMemorySegment, ulong>(0, (current, memorySegment) => current + memorySegment.Size);
        }

        public IAddressSpace GetAddressSpace(string addressSpaceType)
        {
            // The requested name is first normalised by AddressSpaceMapper; "unknown" ends the
            // lookup at once.
            string validAddressSpaceType = AddressSpaceMapper.GetValidAddressSpaceType(addressSpaceType);
            if (validAddressSpaceType == "unknown")
            {
                return null;
            }

            // Lookup order is an address space whose Id equals the normalised name, then one
            // holding a segment of the mapped segment type, then the "base" fallback below.
            IAddressSpace addressSpaceContainingSegment = this.AddressSpaces.FirstOrDefault(space => space.Id != null && space.Id.Equals(validAddressSpaceType));
            if (addressSpaceContainingSegment == null)
            {
                string validMemorySegmentType = AddressSpaceMapper.GetValidMemorySegmentType(addressSpaceType);

                // Try to find address space with memory segment of corresponding type.
                addressSpaceContainingSegment = this.GetAddressSpaceContainingSegmentWithType(validMemorySegmentType);
            }

            if (addressSpaceContainingSegment != null)
            {
                return addressSpaceContainingSegment;
            }

            if (validAddressSpaceType.Equals("data") || validAddressSpaceType.Equals("prog") || validAddressSpaceType.Equals("user_page"))
            {
                // If looking for data, prog or user_page address space, return the base address space if it exists
                return this.AddressSpaces.FirstOrDefault(space => space.Id != null && space.Id.Equals("base"));
            }

            return null;
        }

        /// <summary>
        /// Gets the address space containing memory segment with the specified type.
        /// </summary>
        /// <param name="segmentType">Type of the segment.</param>
        /// <returns>Address space with the specified segment</returns>
        public IAddressSpace GetAddressSpaceContainingSegmentWithType(string segmentType)
        {
            // Find the first address space that contains a memory segment with the given type
            return this.AddressSpaces.FirstOrDefault(space => space.MemorySegments.FirstOrDefault(segment => segment.Type.Equals(segmentType)) != null);
        }

        /// <summary>
        /// Passes a null segment type, which is handed to the merge helper unchanged.
        /// </summary>
        public IList<IMemorySegment> GetAddressSpaceSegmentsMerged(string addressSpaceType)
        {
            return this.GetAddressSpaceSegmentsMerged(addressSpaceType, null, false);
        }

        public IList<IMemorySegment> GetAddressSpaceSegmentsMerged(string addressSpaceType, string memorySegmentType)
        {
            return this.GetAddressSpaceSegmentsMerged(addressSpaceType, memorySegmentType, false);
        }

        public IList<IMemorySegment> GetAddressSpaceSegmentsMerged(string addressSpaceType, string memorySegmentType, bool mergeMirroredMemory)
        {
            IAddressSpace addressSpace = this.GetAddressSpace(addressSpaceType);

            // An unresolvable address space yields an empty list, never null.
            if (addressSpace == null)
            {
                return new List<IMemorySegment>();
            }

            // The flag chooses between MemorySegmentHelper and MirroredMemorySegmentHelper; both
            // receive the same segments and type filter.
            if (!mergeMirroredMemory)
            {
                return MemorySegmentHelper.MergeOverlappingAndNeighbouringSegments(addressSpace.MemorySegments, memorySegmentType);
            }

            return MirroredMemorySegmentHelper.MergeOverlappingAndNeighbouringSegments(addressSpace.MemorySegments, memorySegmentType);
        }

        public IList<IRegisterGroup> GetFuses()
        {
            // Copies the fuse list into a new list.
            return this.GetRegister("Fuses").ToList();
        }

        public IList<IRegisterGroup> GetRegister(string registerType)
        {
            // Register types are matched case-sensitively; any other string gives a new empty
            // list.
            switch (registerType)
            {
                case "Fuses":
                    return this.GetFuseRegister();
                case "Lockbits":
                    return this.GetLockbitRegister();
                case "ProductionSignatures":
                    return this.GetProductionSignatureRegister();
                case "GPNVM Bits":
                    return this.GetGPNVMRegister();
                default:
                    return new List<IRegisterGroup>();
            }
        }

        public bool MatchesJtagId(uint matchJtagId)
        {
            // Mask out manufacturer and version
            uint maskedMatchJtagId = (matchJtagId & 0x0FFFFFFF);
            // Only the low 28 bits are compared, e.g. 0x1950203F and 0x2950203F both mask to
            // 0x0950203F and match.
            uint maskedJtagId = (this.JtagId & 0x0FFFFFFF);

            return maskedMatchJtagId == maskedJtagId;
        }

        public Collection<IRegisterGroup> GetRegisterGroupsInNamedModule(string moduleName)
        {
            // Forces the advanced parse before the lookup.
            this.RunLazyParsing();
            // Module names are compared exactly, and only the first matching peripheral is used;
            // its groups are copied into a new Collection.
            foreach (var module in this.Peripherals.Where(module => module.Name.Equals(moduleName)))
            {
                return new Collection<IRegisterGroup>(module.RegisterGroups);
            }

            // No matching module gives an empty collection, which callers test with Count or Any.
            return new Collection<IRegisterGroup>();
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Equality and GetHashCode both use Name only, so two Device objects built from files with
        /// the same name are equal and hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            Device d = obj as Device;

            if (d == null)
            {
                return false;
            }

            return this.Name.Equals(d.Name);
        }

        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }

        internal void UpdateRegisterAddresses()
        {
            // Reading Peripherals here triggers the advanced parse first, so addresses are
            // computed on the parsed groups.
            foreach (IRegisterGroup registerGroup in this.Peripherals.SelectMany(module => module.RegisterGroups))
            {
                // Recursively update addresses for registers and register group
                UpdateRegisterAddressesForRegisterGroup(registerGroup);
            }
        }

        // Adds the offset and the address of the register group for each registers in the register group and its sub register groups
        private static void UpdateRegisterAddressesForRegisterGroup(IRegisterGroup registerGroup)
        {
            foreach (IRegister register in registerGroup.Registers)
            {
                // Absolute address is the group base plus the register offset, e.g. group 0x0400
                // with offset 0x08 gives 0x0408; nested groups use their own Address, not their
                // parent's.
                register.Address = register.Offset + registerGroup.Address;
            }

            foreach (IRegisterGroup subRegisterGroup in registerGroup.RegisterGroups)
            {
                UpdateRegisterAddressesForRegisterGroup(subRegisterGroup);
            }
        }

        /// <summary>
        /// Sums only segments named exactly "IRAM"; the flag becomes true on any match, even one of
        /// size 0, which still makes GetMemorySize return the IRAM total.
        /// </summary>
        private static ulong GetIramSizeIfPresent(IEnumerable<IMemorySegment> memorySegments, out bool isIramPresent)
        {
            isIramPresent = false;
            ulong totalIramSize = 0;

            if (memorySegments != null)
            {
                // Name comparison is case-sensitive and ordinal.
                IEnumerable<IMemorySegment> segments = memorySegments.Where(memorySegment => memorySegment.Name == "IRAM");

                foreach (IMemorySegment segment in segments)
                {
                    totalIramSize += segment.Size;
                    isIramPresent = true;
                }
            }

            return totalIramSize;
        }

        /// <summary>
        /// Fuse groups come from both "FUSE" and "FUSES" modules, concatenated in that order.
        /// </summary>
        private List<IRegisterGroup> GetFuseRegister()
        {
            List<IRegisterGroup> fuseRegisters = new List<IRegisterGroup>();

            var group = this.GetRegisterGroupsInNamedModule("FUSE");
            if (group != null && group.Count > 0)
            {
                fuseRegisters.AddRange(group);
            }

            group = this.GetRegisterGroupsInNamedModule("FUSES");
            if (group != null && group.Count > 0)
            {
                fuseRegisters.AddRange(group);
            }

            return fuseRegisters;
        }

        private List<IRegisterGroup> GetLockbitRegister()
        {
            List<IRegisterGroup> lockBitRegisters = new List<IRegisterGroup>();
            var group = this.GetRegisterGroupsInNamedModule("LOCKBIT");

            // "LOCK" is tried only when "LOCKBIT" yields no groups.
            if (group != null && !group.Any())
            {
                group = this.GetRegisterGroupsInNamedModule("LOCK");
            }

            if (group != null)
            {
                lockBitRegisters.AddRange(group);
            }

            return lockBitRegisters;
        }

        private List<IRegisterGroup> GetProductionSignatureRegister()
        {
            List<IRegisterGroup> prodSignatureRegisters = new List<IRegisterGroup>();

            var group = this.GetRegisterGroupsInNamedModule("PROD_SIGNATURES");
            if (group != null)
            {
                prodSignatureRegisters.AddRange(group);
            }

            return prodSignatureRegisters;
        }

        private List<IRegisterGroup> GetGPNVMRegister()
        {
            // GPNVM bits are the fuse groups named exactly "GPNVMBITS", so they are also included
            // in the plain "Fuses" result.
            var registerGroups = this.GetRegister("Fuses");
            return registerGroups.Where(fuse => fuse.Name.Equals("GPNVMBITS")).ToList();
        }
        
        private IList<IMemorySegment> GetAllNonMappedSegmentsOfType(string memoryType)
        {
            List<IMemorySegment> nonMappedSegments = new List<IMemorySegment>();
            // The requested memory type is mapped to a segment type before filtering.
            string segmentType = MemorySegmentUtils.GetValidMemorySegmentType(memoryType);

            // Keeps, across all address spaces in order, segments whose Type equals the mapped
            // type and whose Name is null or lacks "MAPPED" (case-sensitive); segments with a null
            // Type are skipped.
            foreach (List<IMemorySegment> segmentList in
                     this.AddressSpaces.Select(addressSpace => addressSpace.MemorySegments.ToList()).Select(
                         memorySegments => memorySegments.FindAll(
                             segment => (segment.Type != null && segment.Type.Equals(segmentType)) && (segment.Name == null || !segment.Name.Contains("MAPPED")))))
            {
                nonMappedSegments.AddRange(segmentList);
            }

            return nonMappedSegments;
        }

        private void ResolveSupportedFeatures()
        {
            // Rebuilt from scratch on each resolution, never merged with earlier flags.
            this.supportedFeatures = FeatureTypes.None;

            // 8-bit AVR parts get Debugging, plus ConfigurableUpdiPin when the property groups or
            // fuses show it.
            if (DeviceFamily.Is8BitAVRDeviceFamily(this.Family))
            {
                this.supportedFeatures |= FeatureTypes.Debugging;
                this.supportedFeatures |= this.ResolveConfigurableUpdiPinFeature();
            }

            if (DeviceFamily.Is32BitDeviceFamily(this.Family))
            {
                // Every 32-bit part except names containing "SAMB11" gets a custom program
                // counter.
                if (!this.Name.ToUpper().Contains("SAMB11"))
                {
                    this.supportedFeatures |= FeatureTypes.CustomProgramCounter;
                }
                
                if (DeviceFamily.Is32BitAVRDeviceFamily(this.Family))
                {
                    this.supportedFeatures |= FeatureTypes.FlashBanking;
                    this.supportedFeatures |= FeatureTypes.DebuggingWithCustomProgramCounter;
                }

                if (DeviceFamily.Is32BitARMDeviceFamily(this.Family))
                {
                    this.supportedFeatures |= FeatureTypes.DebuggingNoInterrupts;

                    // SAM4L and SAMD20 support flash banking. No other known ARM 32-bit devices do.
                    if (this.Name.ToUpper().Contains("SAM4L") || this.Name.ToUpper().Contains("SAMD20"))
                    {
                        this.supportedFeatures |= FeatureTypes.FlashBanking;
                    }
                }
            }
        }

        private FeatureTypes ResolveConfigurableUpdiPinFeature()
        {
            // Collects the values of every "HV_IMPLEMENTATION" property inside "UPDI_INTERFACE"
            // property groups.
            IEnumerable<string> groups = this.PropertyGroups.Where(propGroup => propGroup.Name.Equals("UPDI_INTERFACE"))
                .SelectMany(propGroup => propGroup.Properties, (propGroup, prop) => new { propGroup, prop })
                .Where(@t => @t.prop.Name.Equals("HV_IMPLEMENTATION"))
                .Select(@t => @t.prop.Value);

            // An explicit property decides alone: a first value of "1" gives None, any other value
            // gives ConfigurableUpdiPin, and fuses are not examined.
            if (groups.Any())
            {
                if ("1".Equals(groups.First()))
                {
                    return FeatureTypes.None;
                }

                return FeatureTypes.ConfigurableUpdiPin;
            }

            // Without the property, the fuse bitfields decide; this reads fuse register groups,
            // which triggers the advanced parse.
            IList<IRegisterGroup> fuseRegister = this.GetFuses();

            // UPDIPINCFG
            if (fuseRegister.SelectMany(fuse => fuse.Registers, (fuse, register) => new { fuse, register })
                .SelectMany(@t => @t.register.Bitfields, (@t, bitfield) => new { @t, bitfield })
                .Where(@t => @t.bitfield.Name.Equals("UPDIPINCFG"))
                .Select(@t => @t.bitfield)
                .Any())
            {
                // A fuse bitfield named "UPDIPINCFG" alone is enough.
                return FeatureTypes.ConfigurableUpdiPin;
            }

            // RSTPINCFG
            if (fuseRegister.SelectMany(fuse => fuse.Registers, (fuse, register) => new { fuse, register })
                .SelectMany(@t => @t.register.Bitfields, (@t, bitfield) => new { @t, bitfield })
                .Where(@t => @t.bitfield.Name.Equals("RSTPINCFG"))
                .Where(@t => @t.bitfield.Values.Value.Any(v => v.Name.Equals("UPDI")))
                .Select(@t => @t.bitfield)
                .Any())
            {
                // A "RSTPINCFG" bitfield counts only when one of its named values is "UPDI".
                return FeatureTypes.ConfigurableUpdiPin;
            }

            return FeatureTypes.None;
        }

        private void RunLazyParsing()
        {
            // Later calls, including ones made during the parse, return immediately.
            if (this.lazyParsingStarted)
            {
                return;
            }

            this.lazyParsingStarted = true;
            // Fills the advanced data for this device, including Peripherals read by register and
            // fuse queries.
            Parsers.V3Parser.ParseAdvanced(this);
        }
    }
}
