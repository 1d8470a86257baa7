/*
 * Holds a file path, its type name and a link flag for non-secure files.
 */
using System.Linq;

namespace Acme.DataModel.Model
{
    public class NonsecureCmsisFilesPathInfo
    {
        public NonsecureCmsisFilesPathInfo(string fileTypeName, string filePath, bool addAsLink)
        {
            this.fileTypeName = fileTypeName;
            this.filePath = filePath;
            this.addAsLink = addAsLink;
        }

        public string filePath { get; set; }
        public string fileTypeName { get; set; }
        public bool addAsLink { get; set; }
        public string fileName
        {
            get
            {
                // The path is split only on backslashes. For example, "a\\b\\c.h" gives "c.h",
                // while a path using forward slashes comes back whole.
                return filePath.Split('\\').Last();
            }
        }
    }
}
