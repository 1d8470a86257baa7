// Stand-in for SevenZipSharp (7-Zip wrapper of the installer custom actions): extracts an archive (7z, zip, tar, ...) through SharpCompress.
namespace SevenZip
{
    using System;
    using System.IO;
    using System.Linq;
    using SharpCompress.Archives;
    using SharpCompress.Common;

    public class SevenZipExtractor : SevenZipBase, IDisposable
    {
        private readonly IArchive archive;

        /// <summary>Opens the archive; its format is found from its content, not from its extension.</summary>
        public SevenZipExtractor(string archiveFullName)
        {
            this.archive = ArchiveFactory.Open(archiveFullName);
        }

        public event EventHandler<FileInfoEventArgs> FileExtractionStarted;

        public event EventHandler<FileInfoEventArgs> FileExtractionFinished;

        /// <summary>Raised before a file that is already on disk is overwritten.</summary>
        public event EventHandler<FileOverwriteEventArgs> FileExists;

        public void ExtractArchive(string directory)
        {
            Directory.CreateDirectory(directory);
            foreach (IArchiveEntry entry in this.archive.Entries.Where(e => !e.IsDirectory))
            {
                var info = new FileInfoEventArgs(new ArchiveFileInfo { FileName = entry.Key });
                this.FileExtractionStarted?.Invoke(this, info);
                string target = Path.Combine(directory, entry.Key);
                if (File.Exists(target))
                {
                    this.FileExists?.Invoke(this, new FileOverwriteEventArgs(target));
                }

                entry.WriteToDirectory(directory, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                this.FileExtractionFinished?.Invoke(this, info);
            }
        }

        public void Dispose()
        {
            this.archive.Dispose();
        }
    }
}
