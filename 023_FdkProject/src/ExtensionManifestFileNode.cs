/*
 * Project-tree node for a manifest file. Its default action reads the manifest from disk and
 * passes it to the package manager to package the project. If the file is missing, it shows an
 * error box and stops. The node accepts no toolchain extension, and it hands every command on to
 * the base node.
 */
using System;
using System.IO;
using System.Windows;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Fdk.Common.FdkManifest;
using Fdk.Ui.PrepareDirManager;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Project;

namespace Fdk.Project
{
    public class ExtensionManifestFileNode : AvrFileNode
    {
        AvrProjectNode _projectNode;

        public ExtensionManifestFileNode(ProjectNode root, ProjectElement element) : base(root, element)
        {
            // This cast expects the root to be an AvrProjectNode; any other ProjectNode throws
            // InvalidCastException when the node is built.
            _projectNode = (AvrProjectNode)root;
        }

        protected override int ExecCommandOnNode(Guid cmdGroup, uint cmd, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            if (cmdGroup == VsMenus.guidStandardCommandSet2K)
            {
            }
            return base.ExecCommandOnNode(cmdGroup, cmd, nCmdexecopt, pvaIn, pvaOut);
        }

        protected override void DoDefaultAction()
        {
            Close();
            // The item's full path is checked before reading, so a missing manifest is reported to
            // the user and packaging is skipped.
            String xdkManifestPackageFile = ItemNode.GetFullPathForElement();
            if (!File.Exists(xdkManifestPackageFile))
            {
                MessageBox.Show(string.Format("File : {0} does not exists. Please check", xdkManifestPackageFile), "Teltarex Studio"
                                                , MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            PackageManager.GetInstance.PackageProject(FdkManifestReader.Read(xdkManifestPackageFile), false);
        }

        protected override bool IsSupportedExtension(string toolchainName, string toolchainFlavour, string language)
        {
            // No toolchain, flavour or language combination counts as supported for this node.
            return false;
        }

    }
}
