// Stand-in for the IDE (Teltarex Studio host): the MPF watcher that reports changes of project files on disk.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.VisualStudio.Project
{
    public class FileChangeManager
    {
        private readonly Dictionary<string, FileSystemWatcher> _watchers = new Dictionary<string, FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);

        public FileChangeManager(IServiceProvider serviceProvider)
        {
        }

        public event EventHandler<FileChangedOnDiskEventArgs> FileChangedOnDisk;

        /// <summary>Watches the file and raises FileChangedOnDisk with the item id when it changes.</summary>
        public void ObserveItem(string fileName, uint itemId)
        {
            string fullPath = Path.GetFullPath(fileName);
            if (_watchers.ContainsKey(fullPath) || !Directory.Exists(Path.GetDirectoryName(fullPath)))
            {
                return;
            }
            var watcher = new FileSystemWatcher(Path.GetDirectoryName(fullPath), Path.GetFileName(fullPath));
            watcher.Changed += (s, e) => FileChangedOnDisk?.Invoke(this, new FileChangedOnDiskEventArgs(fullPath, itemId));
            watcher.EnableRaisingEvents = true;
            _watchers[fullPath] = watcher;
        }
    }
}
