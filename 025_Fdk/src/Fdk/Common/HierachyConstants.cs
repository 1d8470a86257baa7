using System;
using System.Collections.Generic;
using System.IO;

namespace Fdk.Common
{
    /// <summary>
    /// Constants used by IVsHierarchy API
    /// </summary>
    class HierarchyConstants
    {
        // from VSITEM.H
        public const UInt32 VSITEMID_NIL = UInt32.MaxValue;               // item is not in hierarchy (this is the equivalent of Nothing or null for VSITEMIDs)
        /// <summary>
        /// VSITEMID_ROOT and VSITEMID_SELECTION sit just below VSITEMID_NIL at the top of the
        /// UInt32 range, so they cannot clash with real item ids.
        /// </summary>
        public const UInt32 VSITEMID_ROOT = UInt32.MaxValue - 1;          // item in the root of the hierarchy
        public const UInt32 VSITEMID_SELECTION = UInt32.MaxValue - 2;     // means apply operation to current selection
    }

    /// <summary>
    /// Wraps the Project items information into a dictionary where items are the keys
    /// </summary>
    public class ProjectItemsInfo
    {
        /// <summary>
        /// A Dictionary containing the project items and its type
        /// false - project file, true - project folder
        /// </summary>
        public Dictionary<string, bool> ProjectItems { get; set; }

        /// <summary>
        /// A Dictionary containing the linked items where key is the linked path and value the actual path
        /// </summary>
        public Dictionary<string, string> LinkFiles { get; set; }

        /// <summary>
        /// Given a file name without path this will return all possible matches in the project items
        /// </summary>
        /// <param name="fileName">The name of the file to lookup.</param>
        /// <returns>List of files that matches the file name passed in.</returns>
        public List<string> GetProjectItems(string fileName)
        {
            // Path.GetFileName drops any directory part, so items in different folders that share
            // a file name all match; the order follows the dictionary's key order.
            List<string> matches = new List<string>();
            foreach (string item in ProjectItems.Keys)
            {
                string itemFileName = Path.GetFileName(item);
                // The check ignores case and culture, so "Main.C" matches "main.c".
                if (itemFileName != null &&
                    itemFileName.Equals(fileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    matches.Add(item);
                }
            }
            return matches;
        }
    }
}
