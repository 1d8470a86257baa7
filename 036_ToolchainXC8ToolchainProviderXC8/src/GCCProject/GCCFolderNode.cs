/*
 * Holds the Include value of a folder item. The setter ignores null or empty values, so Include is
 * never null and keeps its last non-empty value.
 */
using Toolchain.XC8ToolchainProvider.XC8Common;

namespace Toolchain.XC8ToolchainProvider.XC8Common.GCCProject
{
    public class GCCFolderNode
    {
        private string include = string.Empty;

        public string Include
        {
            get
            {
                return this.include;
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    this.include = value;
                }
            }        
        }
    }
}
