/*
 * Keeps the package service provider in static fields and uses it to list the solution's projects
 * and to enable or disable a fixed set of ASF explorer toolbar commands. SetServiceProviders has
 * to be called first: before that, GetLoadedProjects fails on the null provider and the toolbar
 * reset does nothing.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Microsoft.VisualStudio.Shell;

#endregion

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.Utilities
{
    public static class AsfExplorerProjectUtilities
    {
        private static IServiceProvider _serviceProvider;
        private static readonly object _syncLock = new object();
        private static OleMenuCommandService _oleMenuCommandService;

        public static void SetServiceProviders(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            _oleMenuCommandService = serviceProvider.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
        }

        public static IEnumerable<EnvDTE.Project> GetLoadedProjects
        {
            get
            {
                var projects = new List<EnvDTE.Project>();
                // Returns an empty list when the DTE service is not available.
                var dte = _serviceProvider.GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
                if (dte != null)
                {
                    projects =
                        ((EnvDTE._Solution) dte.Solution).Projects.Cast<EnvDTE.Project>().ToList();
                }
                return projects;
            }
        }

        /// <summary>
        /// Command ids within guidAsfExplorerCmdSet that ResetAsfExplorerToolBarButtonStatus
        /// toggles together.
        /// </summary>
        private static readonly List<uint> currToolBarButtonsPkgIds = new List<uint>
        {
            0x1020u,
            0x1030u,
            0x1040u,
            0x1060u,
            0x1070u
        };

        public static void ResetAsfExplorerToolBarButtonStatus(bool enable)
        {
            if (_oleMenuCommandService != null)
            {
                foreach (var pkgId in currToolBarButtonsPkgIds)
                {
                    var mcsId = new CommandID(GuidList.guidAsfExplorerCmdSet, (int)pkgId);
                    var oleMenuCommand = _oleMenuCommandService.FindCommand(mcsId);
                    // Commands not registered with the service are skipped, and Enabled is only
                    // written when its value differs.
                    if (oleMenuCommand != null && oleMenuCommand.Enabled != enable)
                    {
                        oleMenuCommand.Enabled = enable;
                    }
                }
            }
        }
    }
}
