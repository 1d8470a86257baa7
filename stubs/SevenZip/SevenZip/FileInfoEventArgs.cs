// Stand-in for SevenZipSharp (7-Zip wrapper of the installer custom actions): arguments of the extraction started/finished events.
namespace SevenZip
{
    using System;

    public class FileInfoEventArgs : EventArgs
    {
        public FileInfoEventArgs(ArchiveFileInfo fileInfo)
        {
            this.FileInfo = fileInfo;
        }

        public ArchiveFileInfo FileInfo { get; }
    }
}
