// Stand-in for SevenZipSharp (7-Zip wrapper of the installer custom actions): what is known of an archive entry.
namespace SevenZip
{
    public struct ArchiveFileInfo
    {
        public string FileName { get; set; }
    }
}
