// Stand-in for SevenZipSharp (7-Zip wrapper of the installer custom actions): base of extractor and compressor.
namespace SevenZip
{
    public abstract class SevenZipBase
    {
        /// <summary>
        /// The original loads the native 7z library from this path. Archives are read here by SharpCompress,
        /// which needs no native library, so the path is not used.
        /// </summary>
        public static void SetLibraryPath(string libraryPath)
        {
        }
    }
}
