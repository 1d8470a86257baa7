/*
 * Implements IPackageExtractor over zip files with System.IO.Compression. Each public method opens
 * the archive read-only for the length of the call. Each maps the requested paths to entry names
 * through ToEntryName and hands every matching entry to ExtractEntry, which applies the
 * ExtractionOption. ExtractFile builds on ExtractFiles, extracting into a per-package temp cache
 * and returning the expected path.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.PackageExtraction
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;

    /// <summary>
    /// Extracts files from a zip package. Entry names are matched without regard to the kind of
    /// separator, so "src\asf.h" finds the entry "src/asf.h".
    /// </summary>
    public class ZipPackageExtractor : IPackageExtractor
    {
        /// <summary>
        /// Requested files that the package lacks are skipped without error. The caller learns of
        /// it only by the missing target file.
        /// </summary>
        public void ExtractFiles(string packagePath, string[] filesToExtract, string targetBaseDirectory, ExtractionOption option)
        {
            using (ZipArchive archive = ZipFile.OpenRead(packagePath))
            {
                foreach (string file in filesToExtract)
                {
                    ZipArchiveEntry entry = archive.GetEntry(ToEntryName(file));
                    if (entry != null)
                    {
                        ExtractEntry(entry, targetBaseDirectory, option);
                    }
                }
            }
        }

        public void ExtractDirectories(string packagePath, string[] directoriesToExtract, string targetBaseDirectory, ExtractionOption option, bool recursive)
        {
            using (ZipArchive archive = ZipFile.OpenRead(packagePath))
            {
                foreach (string directory in directoriesToExtract)
                {
                    // For example, "src\asf" and "src/asf/" both become the prefix "src/asf/". The
                    // trailing slash keeps "src/asf2/x.c" from matching.
                    string prefix = ToEntryName(directory).TrimEnd('/') + "/";
                    // Without recursion only the files directly in the directory are taken.
                    foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.FullName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
                    {
                        // A '/' after the prefix means a deeper level. "src/asf/a.c" passes;
                        // "src/asf/sub/b.c" and the folder entry "src/asf/sub/" pass only when
                        // recursive.
                        if (recursive || entry.FullName.IndexOf('/', prefix.Length) < 0)
                        {
                            ExtractEntry(entry, targetBaseDirectory, option);
                        }
                    }
                }
            }
        }

        public void ExtractAll(string packagePath, string targetBaseDirectory, ExtractionOption option)
        {
            using (ZipArchive archive = ZipFile.OpenRead(packagePath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    ExtractEntry(entry, targetBaseDirectory, option);
                }
            }
        }

        /// <summary>
        /// Extracts one file of the package into a cache folder of that package and returns the
        /// path of the extracted file; the path does not exist when the package lacks the file.
        /// </summary>
        public string ExtractFile(string packagePath, string relativePath)
        {
            // The folder name is the package name plus eight hex digits of the full path's hash.
            // Packages with the same file name in different folders therefore get separate caches.
            string cacheDirectory = Path.Combine(Path.GetTempPath(), "AsfPackageCache",
                Path.GetFileNameWithoutExtension(packagePath) + "_" + ((uint)Path.GetFullPath(packagePath).GetHashCode()).ToString("x8"));
            string targetPath = Path.Combine(cacheDirectory, ToEntryName(relativePath));
            // An earlier copy is deleted first. If the package no longer has the file, the
            // returned path then does not exist, rather than pointing at stale content.
            if (File.Exists(targetPath))
            {
                File.Delete(targetPath);
            }

            ExtractFiles(packagePath, new[] { relativePath }, cacheDirectory, ExtractionOption.OverwriteSilently);
            return targetPath;
        }

        private static string ToEntryName(string path)
        {
            // Leading separators are also dropped, since zip entry names are relative. For
            // example, "\src\asf.h" gives "src/asf.h".
            return path.Replace('\\', '/').TrimStart('/');
        }

        private static void ExtractEntry(ZipArchiveEntry entry, string targetBaseDirectory, ExtractionOption option)
        {
            string targetPath = Path.Combine(targetBaseDirectory, entry.FullName);
            // Entries ending in '/' are folder entries; they only create the folder and never hit
            // the overwrite checks.
            if (entry.FullName.EndsWith("/"))
            {
                Directory.CreateDirectory(targetPath);
                return;
            }

            if (File.Exists(targetPath))
            {
                // DontOverwrite and Throw only matter when the file exists. Any other option falls
                // through and replaces it.
                if (option == ExtractionOption.DontOverwrite)
                {
                    return;
                }

                if (option == ExtractionOption.Throw)
                {
                    throw new IOException(string.Format("The file {0} already exists.", targetPath));
                }
            }

            // Parent folders are created first because ExtractToFile does not create them.
            Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
            entry.ExtractToFile(targetPath, true);
        }
    }
}
