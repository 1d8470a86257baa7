// Stand-in for the IDE (Teltarex Studio host): the MPF view of a project's MSBuild item and its metadata.
using System;
using System.Collections.Generic;

namespace Microsoft.VisualStudio.Project
{
    public class ProjectElement
    {
        private readonly Dictionary<string, string> _metadata = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private readonly ProjectNode _itemProject;

        public ProjectElement()
        {
        }

        /// <summary>An item of the project, at a path relative to the project folder.</summary>
        public ProjectElement(ProjectNode project, string itemPath, string itemType)
        {
            _itemProject = project;
            ItemName = itemType;
            SetMetadata(ProjectFileConstants.Include, itemPath);
        }

        /// <summary>The MSBuild item type, e.g. "Compile" or "Folder".</summary>
        public string ItemName { get; set; }

        /// <summary>The item's path, made absolute against its project's folder.</summary>
        public string GetFullPathForElement()
        {
            var include = GetMetadata(ProjectFileConstants.Include);
            if (System.IO.Path.IsPathRooted(include) || _itemProject == null)
            {
                return include;
            }
            return System.IO.Path.Combine(_itemProject.ProjectFolder ?? string.Empty, include);
        }

        /// <summary>The metadata's value, or an empty string when the item has none.</summary>
        public string GetMetadata(string attributeName)
        {
            string value;
            return _metadata.TryGetValue(attributeName, out value) ? value : string.Empty;
        }

        public void SetMetadata(string attributeName, string attributeValue)
        {
            _metadata[attributeName] = attributeValue;
        }
    }
}
