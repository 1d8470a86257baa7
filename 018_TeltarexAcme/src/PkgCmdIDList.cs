/*
 * Command ID constants for the package's menu commands. The values are not declared in numeric
 * order (0x111 sits between 0x102 and 0x103, and 0x104 is unused here), so check all of them
 * before adding one.
 */
namespace Teltarex.Acme
{
    static class PkgCmdIDList
    {
        public const uint cmdidImportGpdsc = 0x100;
        public const uint cmdidViewComponents = 0x101;
        public const uint cmdidProjectImportGpdsc = 0x102;
        public const uint cmdidProjectToolImportGpdsc = 0x111;
        public const uint cmdidFileImportGpdsc = 0x103;
        public const uint cmdidNewTeltarexStartProject = 0x105;
        public const uint cmdidBrowseTeltarexStartProjects = 0x106;
        public const uint cmdidViewListOfSnapshots = 0x107;
        public const uint cmdidTakeSnapshot = 0x108;
        public const uint cmdidCompareFiles = 0x109;
        public const uint cmdidRevertChanges = 0x110;
        public const uint cmdidDoxygen = 0x112;
        public const uint cmdidProjectUpdateGpdsc = 0x113;
    }
}
