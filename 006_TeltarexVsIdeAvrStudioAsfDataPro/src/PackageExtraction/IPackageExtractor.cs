/*
 * Extracts named files, named directories or a whole package from the package at packagePath into
 * targetBaseDirectory. The ExtractionOption decides what happens when a target file already
 * exists.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.PackageExtraction
{
    public interface IPackageExtractor
    {
        void ExtractFiles(
            string packagePath,
            string[] filesToExtract,
            string targetBaseDirectory,
            ExtractionOption option);

        /// <summary>
        /// The recursive flag decides whether subdirectories are extracted too.
        /// </summary>
        void ExtractDirectories(
            string packagePath,
            string[] directoriesToExtract,
            string targetBaseDirectory,
            ExtractionOption option,
            bool recursive);

        void ExtractAll(string packagePath, string targetBaseDirectory, ExtractionOption option);
    }
}
