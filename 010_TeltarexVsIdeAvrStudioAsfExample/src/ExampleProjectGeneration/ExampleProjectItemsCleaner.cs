/*
 * Strips a freshly generated example project down to what it should keep, taking one of two paths.
 * For an ASF example on the "ArmGcc" toolchain, it asks the pack service's component manager to
 * remove the vendor startup and CMSIS core components for the project's device. Otherwise, it
 * walks the top-level project items and deletes every physical folder and file, except .qtdgn
 * files and a "src" folder that holds the wireless design file. Each deletion runs through a
 * DeleteActionInfo executor, and failures are logged and swallowed so the remaining items are
 * still processed.
 */
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Pack;
using EnvDTE;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
    using Project = EnvDTE.Project;

    public class ExampleProjectItemsCleaner
    {
        private const string PhysicalFolderKind = "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}";
        private const string PhysicalFileKind = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";

        private readonly Project _project;
        /// <summary>
        /// Only matters together with the toolchain check in IsRemoveComponentContext.
        /// </summary>
        private readonly bool _isAsfExampleProject;

        public ExampleProjectItemsCleaner(Project project, bool isAsfExampleProject)
        {
            _project = project;
            _isAsfExampleProject = isAsfExampleProject;
        }

        /// <summary>
        /// Exactly one branch runs, so a project gets either component removal or item cleaning,
        /// never both.
        /// </summary>
        public void ExcuteActions()
        {

            //remove core and startup components from an ARM GCC example project
            if (IsRemoveComponentContext)
                RemoveComponents(_project.Object as IProjectHandle, _project.GetDeviceName());
            //otherwise remove all items except the design files
            else
                CleanAllItemsIntheProject();

        }

       

        private bool IsRemoveComponentContext
        {
            get
            {
                // Both conditions must hold, and the toolchain match is exact and case-sensitive,
                // so an ArmGcc project that is not an ASF example falls through to the full item
                // clean.
                return _project.GetToolchain().Equals("ArmGcc") && _isAsfExampleProject;
            }
        }

        /// <summary>
        /// Does nothing at all when the pack service or the project handle is null, so no error is
        /// raised in either case.
        /// </summary>
        public static void RemoveComponents(IProjectHandle projecthandle, string deviceName)
        {
            var packservice = ATServiceProvider.PackService;
            if (packservice != null && projecthandle != null)
            {
                packservice.GetProjectComponentManager(projecthandle).RemoveComponents(GetCoreAndStartUpComponentQueries(deviceName), new ComponentActionSetting(false, true, true, true));
            }
        }

        /// <summary>
        /// Two queries: the vendor "Teltarex" Device/Startup group and the ARM CMSIS CORE group,
        /// both for GCC and the given device.
        /// </summary>
        public static IEnumerable<ComponentQuery> GetCoreAndStartUpComponentQueries(string deviceName)
        {
            // Each dictionary becomes a query with five conditions, so the caller gets exactly two
            // queries, differing only in vendor, class and group.
            return new List<ComponentQuery> { GetComponentQuery(new Dictionary<QueryConditionType, string>
                                              { { QueryConditionType.DEVICE, deviceName },
                                                { QueryConditionType.VENDOR, "Teltarex" },
                                                { QueryConditionType.TOOLCHAIN, "GCC" },
                                                { QueryConditionType.CLASS, "Device" },
                                                { QueryConditionType.GROUP, "Startup" }
                                               }),
                                              GetComponentQuery(new Dictionary<QueryConditionType, string>
                                              { { QueryConditionType.DEVICE, deviceName },
                                                { QueryConditionType.VENDOR, "ARM" },
                                                { QueryConditionType.TOOLCHAIN, "GCC" },
                                                { QueryConditionType.CLASS, "CMSIS" },
                                                { QueryConditionType.GROUP, "CORE" }
                                               }) };
        }

        /// <summary>
        /// Each key/value pair becomes one QueryCondition, in the dictionary's enumeration order;
        /// for example, the five-entry dictionaries above yield five conditions, and an empty
        /// dictionary yields a query with an empty condition list.
        /// </summary>
        public static ComponentQuery GetComponentQuery(Dictionary<QueryConditionType, string> attributes)
        {
            var query = new ComponentQuery();
            var conditions = new List<QueryCondition>();
            foreach (var attribute in attributes)
            {
                var condition = new QueryCondition();
                condition.ConditionType = attribute.Key;
                condition.Value = attribute.Value;
                conditions.Add(condition);
            }

            query.Conditions = conditions;
            return query;
        }

        private void CleanAllItemsIntheProject()
        {
            // The items are copied first: deleting from the collection while enumerating it
            // would skip items.
            foreach (ProjectItem item in _project.ProjectItems.Cast<ProjectItem>().ToList())
            {
                // Only top-level items are examined; items whose Kind matches neither constant are
                // left in place.
                if (item.Kind.Equals(PhysicalFolderKind, StringComparison.OrdinalIgnoreCase)
                    && !IsWirelessWdgnFilesFolder(item))
                    DeleteProjectItem(item.Name, true);
                else if (item.Kind.Equals(PhysicalFileKind, StringComparison.OrdinalIgnoreCase)
                    && !IsQtdgnFile(item.Name))
                    DeleteProjectItem(item.Name, false);
            }
        }

        private bool IsQtdgnFile(string itemName)
        {
            // For example, "Board.QTDGN" gives ".QTDGN", which matches ignoring case, while
            // "design.qtdgn.bak" gives ".bak" and is deleted.
            if (!string.IsNullOrEmpty(itemName) && Path.GetExtension(itemName).Equals(".qtdgn", StringComparison.OrdinalIgnoreCase))
                return true;

            return false;
        }

        private bool IsWirelessWdgnFilesFolder(ProjectItem item)
        {
            // For example, a project named "Demo" looks for "DemoDesign.wdgn".
            string wdgnfileName = _project.Name + "Design.wdgn";
            // Unlike the other name checks, "src" is matched case-sensitively.
            if (item.Name.Equals("src"))
            {
                // True only if "src" has a physical folder named "Wireless" (any case) whose
                // direct children include the design file; deeper nesting is not searched.
                return item.ProjectItems.Cast<ProjectItem>()
                    .Where((projectItem => projectItem.Kind.Equals(PhysicalFolderKind, StringComparison.OrdinalIgnoreCase)
                        && projectItem.Name.Equals("Wireless", StringComparison.InvariantCultureIgnoreCase)))
                    .Any((projectItem) => projectItem.ProjectItems.Cast<ProjectItem>()
                        .Any((projectItem1) => projectItem1.Name.Equals(wdgnfileName, StringComparison.InvariantCultureIgnoreCase)));
            }
            return false;
        }

        private void DeleteProjectItem(string itemName ,bool isFolder)
        {
            // Only the item name is passed, which works because the caller only deletes top-level
            // items.
            var deleteActionInfo = new DeleteActionInfo
                {
                    Path = itemName,
                    IsFolder = isFolder
                };

            // An item that is already gone is not treated as an error.
            deleteActionInfo.ReportErrorIfFileNotFound = false;            
            try
            {
                deleteActionInfo.ActionExecutor.Execute(_project);
            }
            catch (Exception e)
            {
                // Concatenation calls ToString on the inner exception, which adds nothing when it
                // is null.
                var statusDescription = e.Message + e.InnerException;
                deleteActionInfo.Log = new ModuleActionLogInfo
                    {
                        Status = LogStatus.ERROR,
                        StatusDescription = statusDescription
                    };
                // The exception is not rethrown, so the caller's loop moves on to the next item.
                Logger.LogMessage(MessageCategory.Error, statusDescription);
            }
        }
    }
}
