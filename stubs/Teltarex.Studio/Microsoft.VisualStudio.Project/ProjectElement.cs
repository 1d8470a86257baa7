// Stand-in for the IDE (Teltarex Studio host): the MPF view of a project's MSBuild item and its metadata.
using System;
using System.Collections.Generic;

namespace Microsoft.VisualStudio.Project
{
    public class ProjectElement
    {
        private readonly Dictionary<string, string> _metadata = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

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
