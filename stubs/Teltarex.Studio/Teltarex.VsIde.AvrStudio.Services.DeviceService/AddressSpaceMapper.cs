// Stand-in for the IDE (Teltarex Studio host): the device service's mapping of memory names to address space ids and segment types.
namespace Teltarex.VsIde.AvrStudio.Services.DeviceService
{
    public static class AddressSpaceMapper
    {
        /// <summary>"flash"/"prog" give "prog", "ram"/"sram"/"data" give "data"; other known names stay; anything else is "unknown".</summary>
        public static string GetValidAddressSpaceType(string name)
        {
            switch (name?.ToLowerInvariant())
            {
                case "flash":
                case "prog":
                    return "prog";
                case "ram":
                case "sram":
                case "data":
                    return "data";
                case "eeprom":
                case "fuses":
                case "lockbits":
                case "signatures":
                case "user_signatures":
                case "user_page":
                case "io":
                case "base":
                    return name.ToLowerInvariant();
                default:
                    return "unknown";
            }
        }

        /// <summary>The segment type of a memory name: "prog" is "flash", "data" is "ram", the others as for the address space.</summary>
        public static string GetValidMemorySegmentType(string name)
        {
            string type = GetValidAddressSpaceType(name);
            return type == "prog" ? "flash" : type == "data" ? "ram" : type;
        }
    }
}
