/*
 * Builds the child nodes shown under a module in the ASF explorer tree. It makes one node per API
 * header and one per config file, then links to the API documentation and the quick start guide
 * when their URLs are present. Nodes come out in that order, and a module that cannot be found
 * yields an empty list.
 */
#region Using Directives

using System.Collections.Generic;
using System.IO;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model;

#endregion Using Directives

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.Providers
{
    public class AsfExplorerProvider : AsfExplorerViewProviderBase
    {
        #region IAsfExplorerViewProvider

        public override IEnumerable<AsfExplorerItemNode> GetAsfExplorerAsfItemNodes(string moduleId, string contentId, string projectPath, IAsfExplorerTreeNode parent)
        {
            var asfExplorerItemNodes = new List<AsfExplorerItemNode>();
            ModuleInfo selectedModuleInfo = null;
            // Looks the module up for the parent's project and fills selectedModuleInfo through
            // the ref argument; it stays null when nothing is found.
            GetSelectedModuleInfo(moduleId, contentId, parent.Project, ref selectedModuleInfo);
            if (selectedModuleInfo == null)
            {
                return asfExplorerItemNodes;
            }

            var configs = selectedModuleInfo.ModuleProxy.ModuleConfigs;
            var apiHeaders = selectedModuleInfo.ModuleProxy.ApiHeaders;
            var apiDocUrl = selectedModuleInfo.ModuleHelpUrl;
            var gettingStartedUrl = selectedModuleInfo.ModuleGettingStartedUrl;

            if (apiHeaders != null && apiHeaders.Count > 0)
            {
                foreach (var apiFile in apiHeaders)
                {
                    // Null or empty entries are skipped and get no node.
                    if (!string.IsNullOrEmpty(apiFile))
                    {
                        // Headers keep their relative path under the distribution's source folder:
                        // project "proj", SrcDir "src" and header "drv/uart.h" give
                        // "proj\src\drv/uart.h".
                        var apiFilePath = projectPath + "\\" + selectedModuleInfo.ModuleProxy.AsfDistribution.SrcDir + "\\" + apiFile;
                        AsfExplorerItemNode asfApiItemNode = new AsfExplorerApiItemNode(Path.GetFileName(apiFilePath), contentId, apiFilePath, parent);
                        asfExplorerItemNodes.Add(asfApiItemNode);
                    }
                }
            }

            if (configs != null && configs.Count > 0)
            {
                foreach (var configFile in configs)
                {
                    if (!string.IsNullOrEmpty(configFile))
                    {
                        // Config files drop their own folders and sit directly under the config
                        // folder: "conf/conf_uart.h" with ConfigDir "config" gives
                        // "proj\config\conf_uart.h".
                        var configFilePath = projectPath + "\\" + selectedModuleInfo.ModuleProxy.AsfDistribution.ConfigDir + "\\" + Path.GetFileName(configFile);
                        AsfExplorerItemNode asfConfigItemNode = new AsfExplorerConfigItemNode(Path.GetFileName(configFilePath), contentId, configFilePath, parent);
                        asfExplorerItemNodes.Add(asfConfigItemNode);
                    }
                }
            }

            if (!string.IsNullOrEmpty(apiDocUrl))
            {
                AsfExplorerItemNode asfDocItemNode = new AsfExplorerApiDocLinkItemNode("API Documentation", contentId, apiDocUrl, parent);
                asfExplorerItemNodes.Add(asfDocItemNode);
            }

            if (!string.IsNullOrEmpty(gettingStartedUrl))
            {
                AsfExplorerItemNode asfDocItemNode = new AsfExplorerGettingStartedDocLinkItemNode("Quick Start Guide", contentId, gettingStartedUrl, parent);
                asfExplorerItemNodes.Add(asfDocItemNode);
            }

            return asfExplorerItemNodes;
        }

        #endregion IAsfExplorerViewProvider
    }
}
