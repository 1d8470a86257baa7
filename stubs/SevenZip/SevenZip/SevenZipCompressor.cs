// Stand-in for SevenZipSharp (7-Zip wrapper of the installer custom actions): the compressor, used only for SetLibraryPath.
namespace SevenZip
{
    public class SevenZipCompressor : SevenZipBase
    {
    }
}
