// Stand-in for the IDE (Teltarex Studio host): the AVR project node of the project system.
using System;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.Project;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;

namespace Teltarex.VsIde.AvrStudio.Project.Management
{
    public class AvrProjectNode : ProjectNode, IProjectHandle
    {
        public string ProjectName { get; set; }

        /// <summary>The project's device setting.</summary>
        public AvrPlatformSettings PlatformSettings { get; } = new AvrPlatformSettings();

        /// <summary>The project's folder on disk.</summary>
        public AvrConfigurationManager ConfigurationManager { get; } = new AvrConfigurationManager();

        /// <summary>The toolchain the project builds with (set by the host's toolchain service).</summary>
        public IToolchain Toolchain { get; set; }

        /// <summary>
        /// The property's value (read from the project's properties here, with nothing left to evaluate).
        /// </summary>
        public string GetProjectPropertyEx(string propertyName)
        {
            return GetProjectProperty(propertyName);
        }

        public IToolchain GetCurrentToolchain()
        {
            return Toolchain;
        }

        /// <summary>The name of the project's active configuration, or null when it has none.</summary>
        public string GetActiveConfiguration(string projectName)
        {
            var properties = ConfigurationManager.GetActiveConfigProperties();
            return properties == null ? null : properties.Name;
        }

        /// <summary>The project's "ToolchainName" property.</summary>
        public string ToolchainName => GetProjectProperty("ToolchainName");

        /// <summary>The in-memory project has one property group: the condition (a configuration name) is not kept.</summary>
        public void SetProperty(string propertyName, string value, string condition)
        {
            SetProjectProperty(propertyName, value);
        }

        /// <summary>
        /// Adds the file under the project folder ("Config\\", "" for the project's root): as a link to the file where it
        /// is, or else as a copy in that folder.
        /// </summary>
        public void AddFile(string filePath, string projectFolder, bool addAsLink)
        {
            string folder = Path.Combine(ProjectFolder, projectFolder.TrimEnd('\\', '/'));
            HierarchyNode parent = projectFolder.Length == 0 ? this : FindChild(folder);
            if (parent == null)
            {
                parent = new AvrFolderNode(folder);
                AddChild(parent);
            }
            string path = addAsLink ? filePath : Path.Combine(folder, Path.GetFileName(filePath));
            if (!addAsLink)
            {
                Directory.CreateDirectory(folder);
                File.Copy(filePath, path, true);
            }
            parent.AddChild(new AvrFileNode(path));
        }

        /// <summary>Takes the item at the path in the project tree ("Config\\a.h") out of the project, and its file off the disk when asked.</summary>
        public void RemoveFile(string projectRelativePath, bool deleteFromDisk)
        {
            HierarchyNode node = this;
            foreach (string name in projectRelativePath.Split('\\', '/'))
            {
                node = node?.Children.FirstOrDefault(c => string.Equals(c.Caption, name, StringComparison.OrdinalIgnoreCase));
            }
            if (node == null)
            {
                return;
            }
            node.Parent.Children.Remove(node);
            if (deleteFromDisk)
            {
                File.Delete(node.Url);
            }
        }
    }
}
