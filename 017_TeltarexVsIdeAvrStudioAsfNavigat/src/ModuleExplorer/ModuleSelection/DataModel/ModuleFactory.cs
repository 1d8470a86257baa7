/*
 * Builds the top-level modules offered for a device and toolchain, keyed by module id. It gets the
 * device's module store from the distribution and asks the global ASF service whether the project
 * is an FDK project. It then keeps only modules with a caption whose type is in an allowed set,
 * and FDK projects allow more types. Any failure, including a duplicate id, surfaces as one
 * exception that names the device.
 */
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using EnvDTE;
using Teltarex.Studio.Services;
using Microsoft.VisualStudio.Shell;
using Asf.Service.Interface;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DataModel
{
    using Project = EnvDTE.Project;
    public static class ModuleFactory
    {
        /// <summary>
        /// Keys compare case-insensitively under the invariant culture.
        /// </summary>
        private static readonly IDictionary<string, System.Collections.Generic.IDictionary<string,ModuleInfo>> ModuleInfoDictionary =
            new  System.Collections.Generic.Dictionary<string ,System.Collections.Generic.IDictionary<string ,ModuleInfo>>(System.StringComparer.InvariantCultureIgnoreCase);
        


        public static Dictionary<string, ModuleInfo>
            GetModules(AsfDistribution distro, string deviceName, string toolChain, Project project)
        {
            try
            {
                var modules = new Dictionary<string, ModuleInfo>();
                // A null distribution gives an empty result rather than an error.
                if (distro == null)
                {
                    return modules;  
                }

                var moduleStore = distro.GetMcuModuleStore(deviceName, toolChain, project);

                // If GetGlobalService returns null, the IsFdkProject call throws; if it returns
                // another type, the cast throws. Both are rewrapped by the catch below.
                var isFdkPrj = ((IAsfServiceEx)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SAsfService))).IsFdkProject(project);
                if (isFdkPrj)
                {
                    foreach (var module in moduleStore.TopLevelModules.Values)
                    {
                        // Lower-casing plus Contains makes the match case-insensitive and by
                        // substring, so "Driver" passes and "Meta" does not; modules with an empty
                        // caption are skipped.
                        var moduleType = module.ModuleType.ToLower();
                        if (!string.IsNullOrEmpty(module.Caption))
                        {
                            if (moduleType.Contains("component") || 
                                moduleType.Contains("driver") ||
                                moduleType.Contains("service") ||
                                moduleType.Contains("library") ||
                                moduleType.Contains("application") ||
                                moduleType.Contains("build-specific"))
                            {
                                // Add throws on a repeated id, which lands in the catch below.
                                modules.Add(module.Id, module.ModuleInfo);
                            }
                        }
                    }
                }
                else
                {
                    foreach (var module in moduleStore.TopLevelModules.Values)
                    {
                        var moduleType = module.ModuleType.ToLower();
                        if (!string.IsNullOrEmpty(module.Caption))
                        {
                            // Outside FDK projects, application and build-specific types are left
                            // out.
                            if (moduleType.Contains("component") ||
                                moduleType.Contains("driver") ||
                                moduleType.Contains("library") ||
                                moduleType.Contains("service"))
                            {
                                modules.Add(module.Id, module.ModuleInfo);
                            }
                        }
                    }
                }

                return modules;
            }
            catch (System.Exception ex)
            {
                // The new exception joins the device name with the caught message, and its inner
                // exception is the caught exception's own InnerException.
                throw new System.Exception (string.Format("Failed to get the list of modules for '{0}'. {1}", deviceName ?? string.Empty, ex.Message), ex.InnerException);
            }

        }
    }
}
