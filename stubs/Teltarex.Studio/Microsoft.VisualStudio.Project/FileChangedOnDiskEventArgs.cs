// Stand-in for the IDE (Teltarex Studio host): the MPF event data of a watched file that changed on disk.
using System;

namespace Microsoft.VisualStudio.Project
{
    public class FileChangedOnDiskEventArgs : EventArgs
    {
        public FileChangedOnDiskEventArgs(string fileName, uint itemId)
        {
            FileName = fileName;
            ItemID = itemId;
        }

        public string FileName { get; }

        public uint ItemID { get; }
    }
}
