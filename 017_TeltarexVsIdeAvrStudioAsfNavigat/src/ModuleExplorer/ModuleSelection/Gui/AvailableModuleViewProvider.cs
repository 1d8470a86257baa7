/*
 * Builds the explorer child nodes for an available module and opens its files read-only on
 * double-click. GetAsfExplorerAsfItemNodes looks up the module, then adds a node for each
 * non-empty API header, then for each non-empty config file, then optional API documentation and
 * quick-start link nodes, in that order. Double-clicks go to OnHeaderFileDoubleClick, which copies
 * the file from the project's distribution with the node's content id into a per-version temp
 * folder and opens that copy. An existing copy is reused unless its SHA-1 differs from the
 * distribution's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Utils;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    public class AvailableModuleViewProvider : AsfExplorerViewProviderBase
    {
        public override IEnumerable<AsfExplorerItemNode> GetAsfExplorerAsfItemNodes(string moduleId, string contentId, string projectPath, IAsfExplorerTreeNode parent)
        {
            var node = new List<AsfExplorerItemNode>();
            ModuleInfo module = null;
            GetAvailableModuleInfo(moduleId, contentId, parent.Project, ref module);
            // If the lookup leaves module null, the caller gets an empty list rather than null.
            if (module == null)
            {
                return node;
            }
            var configFiles = module.ModuleProxy.ModuleConfigs;
            var headerFiles = module.ModuleProxy.ApiHeaders;
            var moduleHelpUrl = module.ModuleHelpUrl;
            var gettingStartedUrl = module.ModuleGettingStartedUrl;
            if (headerFiles != null && headerFiles.Count > 0)
            {
                foreach (var header in headerFiles)
                {
                    if (string.IsNullOrEmpty(header))
                    {
                        continue;
                    }
                    AsfExplorerItemNode tempNode = new AsfExplorerApiItemNode(Path.GetFileName(header), contentId, header, parent, OnHeaderFileDoubleClick);
                    node.Add(tempNode);
                }
            }
            if (configFiles != null && configFiles.Count > 0)
            {
                foreach (var config in configFiles)
                {
                    if (string.IsNullOrEmpty(config))
                    {
                        continue;
                    }
                    // Config nodes share the header handler, so both kinds open the same way.
                    AsfExplorerItemNode tempNode = new AsfExplorerConfigItemNode(Path.GetFileName(config), contentId, config, parent, OnHeaderFileDoubleClick);
                    node.Add(tempNode);
                }
            }
            if (!string.IsNullOrEmpty(moduleHelpUrl))
            {
                var tempNode = new AsfExplorerApiDocLinkItemNode("API Documentation", contentId, moduleHelpUrl, parent);
                node.Add(tempNode);
            }
            if (!string.IsNullOrEmpty(gettingStartedUrl))
            {
                var tempNode = new AsfExplorerGettingStartedDocLinkItemNode("Quick Start Guide", contentId, gettingStartedUrl, parent);
                node.Add(tempNode);
            }
            return node;
        }

        private void OnHeaderFileDoubleClick(AsfExplorerItemNodeEventArgs eventArgs)
        {
            var asfexplorertreenode = eventArgs.AsfExplorerTreeNode as AsfExplorerItemNode;
            // Nodes without a project are skipped, because extraction needs the project's
            // distributions.
            if (asfexplorertreenode == null || asfexplorertreenode.Project == null) return;
            try
            {
                var destPathName = GetExtractedFilePath(asfexplorertreenode);
                OpenFileInEditor(destPathName);
                return;
            }
            catch (Exception e)
            {
                // The item path and e's message go into the text; the new exception carries e's
                // inner exception as its own inner exception.
                throw new Exception(String.Format(Resources.ErrorExtractingFileForCompare, asfexplorertreenode.ItemPath ?? String.Empty, e.Message), e.InnerException);
            }
        }

        private string GetExtractedFilePath(AsfExplorerItemNode asfExplorerItemNode)
        {
            var srcPathName = asfExplorerItemNode.ItemPath;
            var project = asfExplorerItemNode.Project;
            var frameworkSourcePath = srcPathName;
            var contentId = asfExplorerItemNode.ContentId;
            // The first distribution of the project whose ContentId equals the node's is used.
            var currentDistribution = project.GetProject().GetDistributionsForProject().FirstOrDefault(asfDistribution => asfDistribution.ContentId == contentId);
            if (currentDistribution == null)
            {
                // With no matching distribution an empty path is returned, and that is what
                // reaches OpenFileInEditor.
                return string.Empty;
            }
            var framework = currentDistribution.Version.VersionText;
            // Only the file name is kept, so header "a\b\foo.h" under version text V maps to
            // <folder above temp>\AsfTemp\V\foo.h.
            var fullFrameworkSourcePath = Path.Combine(CreateDirectoryInTemp("AsfTemp\\" + framework), Path.GetFileName(srcPathName));
            if (!File.Exists(fullFrameworkSourcePath))
            {
                FileExtractor.GetFileFromAsfDistribution(framework, frameworkSourcePath, fullFrameworkSourcePath, contentId);
                // The copy is made read-only; any later overwrite must clear this attribute first.
                File.SetAttributes(fullFrameworkSourcePath, FileAttributes.ReadOnly);
            }
            else
            {
                // An existing copy is checked against the distribution instead of being extracted
                // again.
                CheckSameFile(framework, frameworkSourcePath, fullFrameworkSourcePath, contentId);
            }

            return fullFrameworkSourcePath;
        }

        private void CheckSameFile(string asfversion, string frameworkSourcePath, string fullFrameworkSourcePath, string contentId)
        {
            var originalFileHashCode = AsfDistribution.GetSha1HashForFile(fullFrameworkSourcePath);
            var newVersionHashCode = AsfDistributionManager.Instance.GetVersion(contentId, asfversion).GetFileSha1(frameworkSourcePath);
            // The copy is replaced only when both hashes are non-empty and differ; if either hash
            // is empty, the existing file is kept.
            if (originalFileHashCode != string.Empty && newVersionHashCode != string.Empty && !(originalFileHashCode.Equals(newVersionHashCode)))
            {
                // Read-only is cleared so the extraction can overwrite the file, then set again
                // afterwards.
                File.SetAttributes(fullFrameworkSourcePath, FileAttributes.Normal);
                FileExtractor.GetFileFromAsfDistribution(asfversion, frameworkSourcePath, fullFrameworkSourcePath, contentId);
                File.SetAttributes(fullFrameworkSourcePath, FileAttributes.ReadOnly);
            }
        }

        private string CreateDirectoryInTemp(String directoryName)
        {
            var systemTempFolder = DirectoryHelper.GetTempFolderPath();
            // Only the last path segment is cut off, so "C:\T\Tmp" gives "C:\T" and the cache sits
            // beside the temp folder; a path ending in a backslash loses only that backslash.
            var parentFolder = systemTempFolder.Substring(0, systemTempFolder.LastIndexOf("\\"));
            var destinationFolder = parentFolder + "\\" + directoryName;
            // Existing folders are reused, so every extraction for the same version lands in one
            // folder.
            if (!Directory.Exists(destinationFolder))
            {
                Directory.CreateDirectory(destinationFolder);
            }
            return destinationFolder;
        }
    }

}
