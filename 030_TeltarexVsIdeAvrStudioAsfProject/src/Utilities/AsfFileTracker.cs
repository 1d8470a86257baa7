/*
 * Tracks whether project files that come from the software framework have been edited locally, by
 * comparing each file's SHA-1 on disk with the SHA-1 of its source file in the framework
 * distribution. A singleton created on first access subscribes to document status events. Document
 * events, on-disk change events and IsFileDirty all run through CheckIfDirty, which caches a dirty
 * flag per file URL and caches distribution hashes per version and source path. After a check, the
 * file icon and its folders up to the "asf" folder are redrawn. Initialize(IServiceProvider) has
 * to run before a framework file is checked; otherwise ObserveItem is called on a null manager and
 * the catch reports the file as dirty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Project;
using Microsoft.VisualStudio.Shell.Interop;
using SystemColors = System.Windows.SystemColors;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    public class AsfFileTracker
    {
        /// <summary>
        /// Folder caption where RefreshFolderChain stops climbing; that folder is still refreshed,
        /// but none above it.
        /// </summary>
        private const string _ASFCaption = "asf";
        private static AsfFileTracker _asfFileChangeManager;
        private FileChangeManager _fileChangeOnDiskManager;
        public static AsfFileTracker Instance
        {
            // The constructor runs here, so the first read of Instance also subscribes to
            // DocumentTracker events.
            get { return _asfFileChangeManager ?? (_asfFileChangeManager = new AsfFileTracker()); }
        }

        /// <summary>
        /// Directory paths whose documents count as framework content without reading the project
        /// config; access is guarded by locking the list itself.
        /// </summary>
        private List<string> _asfDirectories = new List<string>();
        /// <summary>
        /// Keyed by full file URL and holding the last computed dirty state; only CheckIfDirty and
        /// the Dirty status branch write to it.
        /// </summary>
        private Dictionary<string, bool> _mapFiletoModifiedStatus = new Dictionary<string, bool>();
        // key is asf version $ relative src path, value is sha1
        private Dictionary<string, string> _mapSrcPathToSha1 = new Dictionary<string, string>();

        protected AsfFileTracker()
        {
            DocumentTracker.Instance.DocumentStatusChanged += Instance_DocumentStatusChanged;
        }

        public void Initialize(IServiceProvider serviceProvider)
        {
            // Creates the watcher that CheckIfDirty later registers files with.
            _fileChangeOnDiskManager = new FileChangeManager(serviceProvider);
            _fileChangeOnDiskManager.FileChangedOnDisk += OnFileChangedOnDisk;
        }

        private void OnFileChangedOnDisk(object sender,
            FileChangedOnDiskEventArgs fileChangedOnDiskEventArgs)
        {
            // The changed item's ID is tried against every loaded project, and each hierarchy
            // where it resolves to an AvrFileNode is rechecked and redrawn.
            foreach (IVsHierarchy project in ProjectUtilities.LoadedProjects)
            {
                object projectObject;
                if (
                    project.GetProperty(fileChangedOnDiskEventArgs.ItemID, (int)__VSHPROPID.VSHPROPID_ExtObject,
                        out projectObject) == VSConstants.S_OK)
                {
                    if (projectObject is ProjectItem)
                    {
                        var item = projectObject as ProjectItem;
                        var fileNode = item.Object as AvrFileNode;
                        if (fileNode != null)
                        {
                            CheckIfDirty(fileNode);
                            RefreshIcon(fileNode);
                        }
                    }
                }
            }
        }

        private void RefreshIcon(AvrFileNode fileNode)
        {
            fileNode.RefreshIcon();
            RefreshFolderChain(fileNode);
        }
        public void Initialize(string[] directories)
        {
            // Appends without removing duplicates, so calling this again with the same directories
            // adds them again.
            lock (_asfDirectories)
                _asfDirectories.AddRange(directories);
        }

        public bool IsFileDirty(FileNode fileNode)
        {
            var path = fileNode.Url;
            // A cached result wins; an unseen file is hashed now, and that check caches its result
            // unless it throws.
            if (_mapFiletoModifiedStatus.ContainsKey(path))
                return _mapFiletoModifiedStatus[path];

            return CheckIfDirty(fileNode);

        }

        public bool IsFolderDirty(FolderNode folderNode)
        {
            // For example, project "Blink" with folder "drivers" gives the pattern
            // "Blink.*drivers", which matches cached paths containing both captions in that order.
            var regexPathStr = string.Format("{0}.*{1}",
                System.Text.RegularExpressions.Regex.Escape(folderNode.ProjectMgr.Caption ?? string.Empty),
                System.Text.RegularExpressions.Regex.Escape(folderNode.Caption ?? string.Empty));
            var regex = new System.Text.RegularExpressions.Regex(regexPathStr,
                System.Text.RegularExpressions.RegexOptions.Compiled);
            foreach (var fileModifiedStatus in _mapFiletoModifiedStatus)
            {
                var match = regex.Match(fileModifiedStatus.Key);
                if (match.Success)
                {
                    var filePath = fileModifiedStatus.Key;
                    // The path must also contain the folder's own URL, which narrows the looser
                    // regex match.
                    if (filePath.Contains(folderNode.Url))
                    {
                        // Only cached .h or .c files (case-insensitive) flagged dirty make the
                        // folder dirty; files never checked are not considered.
                        if (fileModifiedStatus.Value)
                            if (filePath.EndsWith(".h", true, null) || filePath.EndsWith(".c", true, null))
                                return true;
                    }
                }
            }
            return false;

        }

        // find out if this file is part of the software framework
        public bool IsSoftwareFrameworkFile(FileNode fileNode, out string contentId)
        {
            var retVal = false;
            contentId = string.Empty;
            try
            {
                // Normalised to the alternate separator so it matches the keys of ImportedFiles.
                var path =
                    ProjectUtilities.GetRelativePathOfSelectedItem(fileNode).ReplaceWithAltDirectorySeparator();
                var projectFrameworkConfig =
                    new AsfProject(fileNode.ProjectMgr as Project.Management.AvrProjectNode).GetProjectFrameworkConfig();
                // asf.h is never reported as framework content, even when it is listed as
                // imported.
                if (projectFrameworkConfig.ImportedFiles.ContainsKey(path)&& Path.GetFileName(fileNode.Url).ToLower()!="asf.h")
                {
                    contentId = projectFrameworkConfig.ImportedFiles[path].ContentId;
                    retVal = true;
                }
            }
            catch
            {
            }

            return retVal;

        }

        void Instance_DocumentStatusChanged(object sender, DocumentStatusChangedEventArgs e)
        {
            var contentId = string.Empty;
            var isFileInASF = false;
            lock(_asfDirectories)
                foreach (var path in _asfDirectories)
                    if (e.DocumentName.Contains(path + Path.DirectorySeparatorChar))
                        isFileInASF = true;
            // When the directory test succeeds, the short-circuit skips IsSoftwareFrameworkFile,
            // so contentId stays empty here.
            if (!isFileInASF && !IsSoftwareFrameworkFile(e.Node, out contentId))
                return;

            switch (e.Status)
            {
                // These statuses mean the buffer matches what is on disk, so the file is rehashed.
                case DocumentStatus.None:
                case DocumentStatus.NotDirty:
                case DocumentStatus.Saved:
                case DocumentStatus.Reloaded:
                    {
                        CheckIfDirty(e.Node);
                        RefreshIcon(e.Node);
                        break;
                    }
                case DocumentStatus.Dirty:
                    {
                        // An unsaved edit only flips a cached false to true; nothing is hashed,
                        // and files not yet cached are left alone.
                        if (_mapFiletoModifiedStatus.ContainsKey(e.DocumentName) &&
                            !_mapFiletoModifiedStatus[e.DocumentName])
                        {
                            _mapFiletoModifiedStatus[e.DocumentName] = true;
                            RefreshIcon(e.Node);
                        }
                        break;
                    }
            }

        }

        // called when a file is to be shown with a dirty icon.
        // since the icon of the file and all its parents need to be refreshed at this time, 
        // we take care of it here
        private void RefreshFolderChain(AvrFileNode avrFileNode)
        {
            var parent = avrFileNode.Parent as AvrFolderNode;
            // Climbs through AvrFolderNode parents only, so a parent of any other type ends the
            // walk without refreshing it.
            while (parent != null && parent.Caption != _ASFCaption)
            {
                parent.RefreshIcon();
                parent = parent.Parent as AvrFolderNode;
            }
            if (parent != null)
                parent.RefreshIcon();
        }

        private bool CheckIfDirty(FileNode fileNode)
        {
            try
            {
                string contentId = string.Empty;
                // Non-framework files return before caching, so IsFileDirty checks them again on
                // every call.
                if (!IsSoftwareFrameworkFile(fileNode, out contentId))
                {
                    return false;
                }
                var isDirty = false;

                var projectNode = fileNode.ProjectMgr;
                if (projectNode != null && projectNode is AvrProjectNode)
                {
                    var path =
                        ProjectUtilities.GetRelativePathOfSelectedItem(fileNode).ReplaceWithAltDirectorySeparator();
                    var asfProject = new AsfProject(projectNode as AvrProjectNode);
                    // With no installed distribution for the content ID, the method returns false
                    // without caching the result.
                    if (asfProject.GetAsfDistribution(contentId) == null)
                        return false;
                    var projectFrameworkConfig = asfProject.GetProjectFrameworkConfig();
                    if (projectFrameworkConfig.ImportedFiles.ContainsKey(path))
                    {
                        var importedFileData = projectFrameworkConfig.ImportedFiles[path];
                        if (importedFileData != null)
                        {
                            string sha1OfAsfFile;
                            // Version text V and source path P give the key "V$P", so identical
                            // framework sources in different projects share one distribution hash
                            // lookup.
                            var key = asfProject.GetAsfVersionText() + "$" + importedFileData.FrameworkSourcePath;
                            if (_mapSrcPathToSha1.ContainsKey(key))
                                sha1OfAsfFile = _mapSrcPathToSha1[key];
                            else
                            {
                                sha1OfAsfFile =
                                    asfProject.GetAsfDistribution(contentId)
                                        .GetFileSha1(importedFileData.FrameworkSourcePath);
                                _mapSrcPathToSha1[key] = sha1OfAsfFile;
                            }
                            var sha1 = DataProvider.DataModel.Distribution.AsfDistribution.GetSha1HashForFile(fileNode.Url);
                            // An empty hash for the local file leaves isDirty false.
                            if (sha1 != string.Empty)
                                isDirty = sha1OfAsfFile != sha1;
                            // Registers the file with the disk watcher, so later outside edits
                            // come back through OnFileChangedOnDisk.
                            _fileChangeOnDiskManager.ObserveItem(fileNode.Url, fileNode.ID);
                        }
                    }
                }
                _mapFiletoModifiedStatus[fileNode.Url] = isDirty;
                return isDirty;
            }
            catch (Exception)
            {
                // Any exception during the check reports the file as modified.
                return true;
            }
        }

        public void ClearModifiedFileCache()
        {
            // Only per-file results are dropped; distribution hashes stay cached because their
            // keys already include the version text.
            _mapFiletoModifiedStatus.Clear();
        }
    }
}
