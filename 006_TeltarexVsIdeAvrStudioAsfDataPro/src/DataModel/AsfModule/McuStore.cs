/*
 * Hands out one McuModuleStore per MCU name, choosing between two caches by whether the project is
 * an FDK project. Non-FDK stores are built once and reused; FDK stores are rebuilt on every call
 * and overwrite the previous entry. Building a store loads its modules through the parent
 * AsfDistribution's extension wrapper.
 */
using System.Collections.Generic;
using Asf.Service.Interface;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    public class McuStore
    {
        public McuStore(AsfDistribution parent)
        {
            this.AsfDistribution = parent;
        }

        //Added project argument to check if it is FDK project type or not
        internal McuModuleStore GetMcuModuleStore(string mcuName, string toolchain, EnvDTE.Project project)
        {
            bool val = true;
            // The project type is asked of the global ASF service on each call.
            var fdkProjectType = (((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService)))).IsFdkProject(project);
            if (!fdkProjectType)
            {
                // The key is the MCU name as passed, so a later call with another toolchain gets
                // the store built for the first one.
                if (!this._mapMcuToMcuModules.ContainsKey(mcuName))
                {
                    McuModuleStore mcuModuleStore = new McuModuleStore(mcuName, toolchain, this, false);
                    this._mapMcuToMcuModules.Add(mcuName, mcuModuleStore);
                    return mcuModuleStore;
                }
                else
                    return this._mapMcuToMcuModules[mcuName];
            }
            // Added for FDK Project - Start
            else if (fdkProjectType == val)
            {
                // A fresh store is built even when one exists, so FDK module data is reloaded on
                // each request.
                McuModuleStore mcuModuleStore = new McuModuleStore(mcuName, toolchain, this, true);
                if (this._mapMcuToMcuModulesForFdk.ContainsKey(mcuName))
                    this._mapMcuToMcuModulesForFdk[mcuName] = mcuModuleStore;
                else
                    this._mapMcuToMcuModulesForFdk.Add(mcuName, mcuModuleStore);

                return this._mapMcuToMcuModulesForFdk[mcuName];
            }
            //Added for FDK Project - end
            return null;

        }

        public AsfDistribution AsfDistribution { get; private set; }

        /// <summary>
        /// Non-FDK stores, kept for the lifetime of this McuStore.
        /// </summary>
        private readonly Dictionary<string, McuModuleStore> _mapMcuToMcuModules = new Dictionary<string, McuModuleStore>();
        private readonly Dictionary<string, McuModuleStore> _mapMcuToMcuModulesForFdk = new Dictionary<string, McuModuleStore>();

    }

}
