// Stand-in for SevenZipSharp (7-Zip wrapper of the installer custom actions): arguments of the event for a file that is already on disk.
namespace SevenZip
{
    using System;

    public class FileOverwriteEventArgs : EventArgs
    {
        public FileOverwriteEventArgs(string fileName)
        {
            this.FileName = fileName;
        }

        public string FileName { get; }
    }
}
