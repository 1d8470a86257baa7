using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Properties;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Project;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    using Project = EnvDTE.Project;

    public class ProjectUtilities
    {
        private static IServiceProvider _serviceProvider;

        private static Dictionary<string, bool> FilesList { get; set; }

        private static Dictionary<string, string> LinkedFilesInfo { get; set; }

        public static AsfProject GetAsfProject(Project project)
        {
            if (project == null)
            {
                return null;
            }

            var projNode = project.Object as AvrProjectNode;

            if (projNode == null)
            {
                return null;
            }

            var asfProject = new AsfProject(projNode);
            return asfProject;
        }

        /// <summary>
        /// Set the IServiceProvider that is accessed via a static reference.
        /// Only done this way because these classes mostly/entirely consist of static properties and methods.
        /// </summary>
        public static void SetServiceProvider(IServiceProvider provider)
        {
            _serviceProvider = provider;
        }

        /// <summary>
        /// Gets the current selected project item's Url absolute path
        /// </summary>
        public static string GetCurrentSelectedProjectItemURL()
        {
            var currentSelectedItemUrl = String.Empty;
            var projectItem = GetSelectedProjectItem();
            if (projectItem != null)
            {
                // get the FileNode from the project item.
                var selectedFileNode = projectItem.Object as FileNode;
                if (selectedFileNode != null)
                {
                    currentSelectedItemUrl = selectedFileNode.Url;
                }
            }
            return currentSelectedItemUrl;
        }

        /// <summary>
        /// Gets the selected project item.        
        /// </summary>
        /// <returns>Selected project item</returns>
        private static ProjectItem GetSelectedProjectItem()
        {
            // The selection pointers are not released here, unlike in GetSelectionItemID.
            IntPtr hierarchyPointer, selectionContainerPointer;
            object selectedObjectGeneric = null;
            IVsMultiItemSelect multiItemSelect;
            uint projectItemId;
            var monitorSelection = Package.GetGlobalService(typeof(SVsShellMonitorSelection)) as IVsMonitorSelection;
            monitorSelection.GetCurrentSelection(out hierarchyPointer, out projectItemId, out multiItemSelect, out selectionContainerPointer);

            // A zero hierarchy pointer means nothing project-related is selected, and the method
            // then returns null.
            var selectedHierarchy = hierarchyPointer == IntPtr.Zero ? null : Marshal.GetTypedObjectForIUnknown(hierarchyPointer, typeof(IVsHierarchy)) as IVsHierarchy;
            if (selectedHierarchy != null)
            {
                // ExtObject gives the automation object for the item; ThrowOnFailure turns a
                // failed HRESULT into an exception.
                ErrorHandler.ThrowOnFailure(selectedHierarchy.GetProperty(projectItemId, (int)__VSHPROPID.VSHPROPID_ExtObject, out selectedObjectGeneric));
            }
            return selectedObjectGeneric as ProjectItem;
        }

        /// <summary>
        /// Gets the projects of current selections. It can be more than two when multiple Project Items or projects are selected in the project explorer window.
        /// </summary>
        /// <returns>List of IVsProject</returns>
        public static IList<IVsProject> GetProjectsOfCurrentSelections()
        {
            List<IVsProject> projects = new List<IVsProject>();
            IVsMultiItemSelect multiItemSelect;
            IntPtr hierarchyPtr;
            uint projectItemId = GetSelectionItemID(out multiItemSelect, out hierarchyPtr);

            // VSITEMID.Selection means several items are selected, so each item's hierarchy is
            // read from the multi-select object instead of from hierarchyPtr.
            if (projectItemId == (uint)VSConstants.VSITEMID.Selection)
            {
                uint numberOfSelectedItems = 0;
                int isItemSelection = 0;
                multiItemSelect.GetSelectionInfo(out numberOfSelectedItems, out isItemSelection);
                // The array is sized from the count reported just before, so GetSelectedItems
                // fills exactly that many entries.
                VSITEMSELECTION[] multipleItemSelections = new VSITEMSELECTION[numberOfSelectedItems];
                multiItemSelect.GetSelectedItems(0, numberOfSelectedItems, multipleItemSelections);

                foreach (VSITEMSELECTION vsItemSelection in multipleItemSelections)
                {
                    IVsProject project = GetProjectOfItem(vsItemSelection.pHier, vsItemSelection.itemid);
                    // Several items from the same project give the same hierarchy, so the Contains
                    // check keeps each project once.
                    if ((project != null) && !projects.Contains(project))
                    {
                        projects.Add(project);
                    }
                }
            }
            else if (hierarchyPtr != IntPtr.Zero)
            {
                IVsProject vsproject = GetProjectOfItem((IVsHierarchy)Marshal.GetUniqueObjectForIUnknown(hierarchyPtr), projectItemId);
                if (vsproject != null)
                {
                    projects.Add(vsproject);
                }
            }
            return projects;
        }

        /// <summary>
        /// Populate the source files present in  the project and files selected as link 
        /// </summary>
        /// <returns>File and links source list</returns>
        public static ProjectItemsInfo PopulateSourceFilesInProject(Project project)
        {
            var dteProject = project;
            if (dteProject == null)
            {
                return new ProjectItemsInfo();
            }
            IEnumerator enumerator = dteProject.ProjectItems.GetEnumerator();
            // FilesList and LinkedFilesInfo are static and are replaced on each call, so the last
            // project scanned wins; keys ignore case, so paths differing only by case share one
            // entry.
            FilesList = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            var linkFiles = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            var projectItemsInfo = new ProjectItemsInfo();

            while (enumerator.MoveNext())
            {
                var item = (ProjectItem)enumerator.Current;
                // Dependencies, Output Files and Libraries nodes and items without properties are
                // skipped before any property is read.
                if (item.Name.Equals("Dependencies") || item.Name.Equals("Output Files") || item.Name.Equals("Libraries") || (item.Properties == null))
                {
                    continue;
                }

                var isBuildPropertyTrue = IsBuildActionPropertySetToCompile(item);
                var isNonMemberItemProperty = item.Properties.Item("IsNonMemberItem");

                // Items that report IsNonMemberItem are only taken when its value is "False";
                // items without that property are always taken.
                if (isNonMemberItemProperty != null)
                {
                    if (isNonMemberItemProperty.Value.ToString() == bool.FalseString)
                    {
                        // This GUID marks a physical file item and the one below marks a physical
                        // folder item, so files are recorded and folders are walked recursively.
                        if (string.Compare(item.Kind, "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}", true) == 0)
                        {
                            dynamic node = item.Object;

                            var link = node.ItemNode.GetMetadata("Link");
                            if (string.IsNullOrEmpty(link))
                            {
                                // A file with no Link metadata is keyed by its URL with its
                                // compile flag; a repeated URL overwrites the earlier value.
                                FilesList[node.Url] = isBuildPropertyTrue;
                            }
                            else
                            {
                                // Add throws when the same linked URL appears twice, unlike the
                                // indexer used for plain files.
                                linkFiles.Add(node.Url, link);
                            }
                        }
                        if (string.Compare(item.Kind, "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}", true) == 0)
                        {
                            EnumerateFilesInFolderItem(item, FilesList, linkFiles);
                        }
                    }
                }
                else
                {
                    if (string.Compare(item.Kind, "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}", true) == 0)
                    {
                        dynamic node = item.Object;

                        var link = node.ItemNode.GetMetadata("Link");
                        if (string.IsNullOrEmpty(link))
                        {
                            FilesList[node.Url] = isBuildPropertyTrue;
                        }
                        else
                        {
                            linkFiles.Add(node.Url, link);
                        }
                    }
                    if (string.Compare(item.Kind, "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}", true) == 0)
                    {
                        EnumerateFilesInFolderItem(item, FilesList, linkFiles);
                    }
                }
            }
            LinkedFilesInfo = linkFiles;
            projectItemsInfo.ProjectItems = FilesList;
            projectItemsInfo.LinkFiles = linkFiles;
            return projectItemsInfo;
        }

        /// <summary>
        /// Adds the file item to the project.
        /// </summary>
        /// <param name="projectNode">The project node.</param>
        /// <param name="folderNode">The folder node.</param>
        /// <param name="absoluteFilePath">The absolute file path.</param>
        /// <param name="isAddAsLink">if set to <c>true</c> [is add as link].</param>
        public static void AddFileItemToTheProject(ProjectNode projectNode, FolderNode folderNode,
                                                   string absoluteFilePath, bool isAddAsLink)
        {
            if (projectNode != null)
            {
                var addResult = new VSADDRESULT[1];
                if (folderNode != null)
                {
                    // Without isAddAsLink the file goes through the run-wizard operation instead
                    // of being linked; nothing is added when either node is null, and the add
                    // result is not checked.
                    var addModeFlags = (VSADDITEMOPERATION)
                                       (isAddAsLink ? VSADDITEMOPERATION.VSADDITEMOP_LINKTOFILE : VSADDITEMOPERATION.VSADDITEMOP_RUNWIZARD);
                    projectNode.AddItem(folderNode.ID, addModeFlags, Path.GetFileName(absoluteFilePath),
                                                        1 /* File count */,
                                                        new[] { absoluteFilePath },
                                                        IntPtr.Zero,
                                                        addResult);
                }
            }
        }

        /// <summary>
        /// Determines whether build property of projectItem set to compile.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        /// <returns>
        /// 	<c>true</c> if [is build action property set to compile] [the specified project item]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsBuildActionPropertySetToCompile(ProjectItem projectItem)
        {
            // DTE property collections are 1-based, so the loop runs from 1 to Count inclusive;
            // the first BuildAction property found decides the result.
            for (int i = 1; i <= projectItem.Properties.Count; i++)
            {
                if (projectItem.Properties.Item(i).Name == "BuildAction")
                {
                    // The value is cast to BuildAction, so a value of another type makes this
                    // throw.
                    if ((BuildAction)projectItem.Properties.Item(i).Value == BuildAction.Compile)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Enumerates the files in folder item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="filePaths">The file paths.</param>
        /// <param name="linkFiles">The link files.</param>
        private static void EnumerateFilesInFolderItem(ProjectItem item, Dictionary<string, bool> filePaths, Dictionary<string, string> linkFiles)
        {
            if (item.ProjectItems == null)
            {
                return;
            }

            var enumerator = item.ProjectItems.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var response = (ProjectItem)enumerator.Current;
                // A null entry is skipped, but an entry that is neither a file nor a folder is
                // also ignored.
                if (response == null)
                {
                    continue;
                }

                var selectedObj = response.Object;

                if (string.Compare(response.Kind, "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}", true) == 0)
                {
                    var isBuildPropertyTrue = IsBuildActionPropertySetToCompile(response);
                    dynamic node = selectedObj;
                    var link = node.ItemNode.GetMetadata("Link");
                    if (string.IsNullOrEmpty(link))
                    {
                        filePaths[node.Url] = isBuildPropertyTrue;
                    }
                    else
                    {
                        linkFiles.Add(node.Url, link);
                    }
                }

                if (string.Compare(response.Kind, "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}", true) == 0)
                {
                    EnumerateFilesInFolderItem(response, filePaths, linkFiles);
                }
            }
        }

        /// <summary>
        /// Gets the selection ID.
        /// </summary>
        /// <param name="multiSelect">The multi select.</param>
        private static uint GetSelectionItemID(out IVsMultiItemSelect multiSelect, out IntPtr hierarchyPtr)
        {
            // Requires SetServiceProvider to have been called first; otherwise this line throws.
            var monitorSelection = _serviceProvider.GetService(typeof(IVsMonitorSelection)) as IVsMonitorSelection;

            hierarchyPtr = IntPtr.Zero;
            uint projectItemId = 0;
            multiSelect = null;
            IntPtr selectionContainerPtr = IntPtr.Zero;

            monitorSelection.GetCurrentSelection(out hierarchyPtr, out projectItemId, out multiSelect, out selectionContainerPtr);

            // The selection container reference is released as soon as it is read because it is
            // not used; hierarchyPtr and multiSelect are handed back to the caller as they are.
            if (IntPtr.Zero != selectionContainerPtr)
            {
                Marshal.Release(selectionContainerPtr);
                selectionContainerPtr = IntPtr.Zero;
            }
            return projectItemId;
        }

        /// <summary>
        /// Determines whether the solution is selected.
        /// </summary>
        /// <returns> <c>true</c> if the solution is selected <c>false</c> otherwise</returns>
        public static bool IsSolutionSelected()
        {
            // Let's assume no solution is selected
            bool itemIsASolution = false;

            IVsMultiItemSelect multiItemSelect;
            IntPtr hierarchyPtr;
            uint projectItemId = GetSelectionItemID(out multiItemSelect, out hierarchyPtr);

            // Determine if the item is the Solution item.
            if (((uint)VSConstants.VSITEMID.Root).CompareTo(projectItemId) == 0 && hierarchyPtr == IntPtr.Zero)
            {
                itemIsASolution = true;
            }
            return itemIsASolution;
        }

        /// <summary>
        /// Gets the project of the selected item.
        /// </summary>
        /// <param name="hierarchy">The hierarchy.</param>
        /// <param name="itemID">The item ID.</param>
        /// <returns>IVsProject of project item</returns>
        private static IVsProject GetProjectOfItem(IVsHierarchy hierarchy, uint itemID)
        {
            // itemID is not used; the project is the hierarchy itself when that hierarchy
            // implements IVsProject.
            return hierarchy as IVsProject;
        }

        /// <summary>
        /// Gets the file path of the project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>Path of project file</returns>
        public static string GetProjectFilePath(IVsProject project)
        {
            string projectItemFile = string.Empty;
            project.GetMkDocument((uint)VSConstants.VSITEMID.Root, out projectItemFile);
            return projectItemFile;
        }

        /// <summary>
        /// Gets project's name from the project file.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        /// <returns>Name of the project</returns>
        public static string GetUniqueProjectNameFromFile(string projectFile)
        {
            IVsProject project = GetProjectByFileName(projectFile);
            if (project != null)
            {
                return GetUniqueUIName(project);
            }
            return null;
        }

        /// <summary>
        /// Gets the unique ui name of the project.
        /// </summary>
        /// <param name="project">The project</param>
        /// <returns>Unique Name of the project</returns>
        public static string GetUniqueUIName(IVsProject project)
        {
            var solution = _serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution3;
            string uniqueName = null;
            solution.GetUniqueUINameOfProject((IVsHierarchy)project, out uniqueName);
            return uniqueName;
        }

        /// <summary>
        /// Gets the IVsProject for every  project in the current solution.
        /// </summary>
        /// <returns>List of loaded stubbed projects.</returns>
        public static IEnumerable<IVsProject> LoadedProjects
        {
            // Only projects loaded in the solution are listed; the enumerator is fetched one
            // hierarchy at a time until Next stops returning S_OK or returns none.
            get
            {
                var solution = _serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution;
                IEnumHierarchies enumerator = null;
                Guid guid = Guid.Empty;
                solution.GetProjectEnum((uint)__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION, ref guid, out enumerator);

                IVsHierarchy[] hierarchy = new IVsHierarchy[1];
                uint fetched;

                enumerator.Reset();
                while (enumerator.Next(1, hierarchy, out fetched) == VSConstants.S_OK
                       && fetched == 1)
                {
                    yield return (IVsProject)hierarchy[0];
                }
            }
        }


        public static bool IsAcmeProject(Project project)
        {
            if (project == null || project.Object == null || !(project.Object is AvrProjectNode))
            {
                return false;
            }


            // A project counts as this kind only when its GpdscFilePath project property is
            // non-empty.
            if (!String.IsNullOrEmpty(((ProjectNode)(project.Object as AvrProjectNode)).GetProjectProperty("GpdscFilePath")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the loaded projects.
        /// </summary>
        /// <returns>List of loaded projects</returns>
        public static IEnumerable<Project> GetLoadedProjects
        {
            get
            {
                List<Project> loadedProjects = new List<Project>();
                var dte = _serviceProvider.GetService(typeof(DTE)) as EnvDTE.DTE;
                if (dte != null)
                {
                    loadedProjects = dte.Solution.Projects.Cast<Project>().ToList();
                }
                return loadedProjects;
            }
        }

        /// <summary>
        /// Gets the supported asf projects from the loaded projects
        /// </summary>
        public static IEnumerable<Project> GetAsfSupportedProjects
        {
            get
            {
                var projects = new List<Project>();
                foreach (var project in GetLoadedProjects)
                {
                    if (project != null)
                    {
                        var asfProject = new AsfProject(project.Object as AvrProjectNode);
                        if (asfProject.IsAsfPackagingSupportedProject() == true)
                        {
                            projects.Add(project);
                        }
                    }
                }
                return projects;
            }
        }

        /// <summary>
        /// Gets the DTE solution object
        /// </summary>
        public static Solution GetCurrentDteSolution
        {
            get
            {
                var dte = _serviceProvider.GetService(typeof(DTE)) as EnvDTE.DTE;
                if (dte != null)
                {
                    return dte.Solution;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the loaded project that has the given project file.
        /// </summary>
        /// <param name="projectFile">The project file.</param>
        public static IVsProject GetProjectByFileName(string projectFile)
        {
            var nLoadedProjects = LoadedProjects;
            foreach (var project in nLoadedProjects)
            {
                if (String.Compare(projectFile, GetProjectFilePath(project),
                                          StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return project;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets DTE project based on the VS project.
        /// </summary>
        /// <param name="vsProject">The vs project.</param>
        public static Project GetDTEProjectFromVsProject(IVsProject vsProject)
        {
            if (vsProject == null)
            {
                throw new ArgumentNullException("vsProject");
            }
            Project dteProject = null;

            // Get the path of the project file
            var vsProjectPath = GetProjectFilePath(vsProject);
            if (!string.IsNullOrEmpty(vsProjectPath))
            {
                var dte = _serviceProvider.GetService(typeof(DTE)) as EnvDTE.DTE;
                if (dte != null)
                {
                    foreach (Project project in dte.Solution.Projects)
                    {
                        // The loop keeps going after a match, so when several projects share the
                        // path the last one is returned; projects with no ProjectItems are
                        // skipped.
                        if (project.ProjectItems != null && String.Compare(project.FullName, vsProjectPath, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            dteProject = project;
                        }
                    }
                }
            }
            return dteProject;
        }

        /// <summary>
        /// Creates a folder to the join the project in DTE.
        /// </summary>
        /// <param name="folderName">Name of the folder.</param>
        /// <param name="projectItems">DTE project items instance to join the new folder.</param>
        /// <param name="alreadyExists">if set to true will return a value indicating whether the folder already exists in the project </param>
        /// <returns>Project Item</returns>
        public static ProjectItem CreateFolder(string folderName, ProjectItems projectItems, out bool alreadyExists)
        {
            if (folderName == null)
            {
                throw new ArgumentNullException("folderName");
            }

            if (projectItems == null)
            {
                throw new ArgumentNullException("projectItems");
            }
            ProjectItem item = null;
            alreadyExists = false;

            // Check to see if there's already a folder named folderName in this project item already
            foreach (ProjectItem existingItem in projectItems)
            {
                // The folder name is compared without case, and only folder items with the folder
                // GUID count as existing.
                if (string.Compare(existingItem.Kind, "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}", true) == 0 && string.Compare(existingItem.Name, folderName, true) == 0)
                {
                    item = existingItem; //record the existing one to return.
                    alreadyExists = true;
                    break;
                }
            }

            if (!alreadyExists)
            {
                //doesn't already exist, so add and return the new one.
                item = projectItems.AddFolder(folderName, "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}");
            }

            //return the new/existing one to the caller
            return item;
        }

        public static ProjectItem GetProjectItem(string itemName, ProjectItems projectItems, string projectItemType,
                                                 out bool exists)
        {
            if (itemName == null)
            {
                throw new ArgumentNullException("itemName");
            }

            if (projectItems == null)
            {
                throw new ArgumentNullException("projectItems");
            }
            ProjectItem item = null;
            exists = false;

            // Check to see if there's already a folder named folderName in this project item already
            foreach (ProjectItem existingItem in projectItems)
            {
                bool isMatch = true;
                // An empty or null projectItemType matches items of any kind, so only the name has
                // to match.
                if (!string.IsNullOrEmpty(projectItemType))
                {
                    isMatch = string.Compare(existingItem.Kind, projectItemType, true) == 0;
                }

                if (isMatch && (string.Compare(existingItem.Name, itemName, true)) == 0)
                {
                    item = existingItem; //record the existing one to return.
                    exists = true;
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Get a list of ALL Selected Nodes.
        /// </summary>
        public static IList<HierarchyNode> GetSelectedNodes()
        {
            var selectedProject = GetFirstSelectedProject();
            // GetFirstSelectedProject can return null when no project is selected.
            var projectNode = selectedProject == null ? null : selectedProject.Object as ProjectNode;
            if (projectNode == null)
            {
                return null;
            }
            var selectedNodes = projectNode.GetSelectedNodes();
            // An empty selection is reported as null, not as an empty list.
            if (selectedNodes.Count == 0)
            {
                return null;
            }
            return selectedNodes;
        }

        public static List<HierarchyNode> GetListOfFileNodeFromSelectedNode(HierarchyNode hierarchyNode)
        {
            // The shared static list is cleared first; GetListOfFileNode appends every FileNode
            // under the node, the node included, depth first.
            selectedFileNodesFromFolder.Clear();
            return GetListOfFileNode(hierarchyNode);
        }
        private static List<HierarchyNode> GetListOfFileNode(HierarchyNode hierarchyNode)
        {
            if (hierarchyNode is FileNode)
            {
                selectedFileNodesFromFolder.Add(hierarchyNode);
            }
            var child = hierarchyNode.FirstChild;
            while (child != null)
            {
                GetListOfFileNode(child);
                child = child.NextSibling;
            }
            return selectedFileNodesFromFolder;
        }

        private static List<HierarchyNode> selectedFileNodesFromFolder = new List<HierarchyNode>();

        /// <summary>
        /// Fetches modified files from the given list of nodes
        /// </summary>
        public static List<HierarchyNode> GetListOfModifiedFileNodes(List<HierarchyNode> hierarchyNode)
        {
            var selectedFileNodes = new List<HierarchyNode>();
            foreach (var node in hierarchyNode)
            {
                // Every node is cast to FileNode, so a non-file node in the list throws.
                if (AsfFileTracker.Instance.IsFileDirty((FileNode)node) == true)
                {
                    selectedFileNodes.Add(node);
                }
            }

            return selectedFileNodes;
        }

        /// <summary>
        /// Gets first Asf project.
        /// </summary>
        public static Project GetFirstASFProject()
        {
            var allASfProjects = GetAsfProjects();

            // Count() and First() each enumerate; the list from GetAsfProjects is materialised, so
            // this costs little.
            if (allASfProjects.Count() > 0)
            {
                return allASfProjects.First();
            }

            return null;
        }

        /// <summary>
        /// Gets all asf projects os asf project type.
        /// </summary>
        public static IEnumerable<Project> GetAsfProjects()
        {
            var asfProjects = new List<Project>();
            foreach (Project project in GetLoadedProjects)
            {
                // The projects kept here are the ones that IsAcmeProject reports false for.
                if (!IsAcmeProject(project))
                {
                    asfProjects.Add(project);
                }
            }
            return asfProjects;
        }

        /// <summary>
        /// Gets the first selected project. This might return null when multiple project items are selected. 
        /// </summary>
        /// <returns>The first selected project if any, else null </returns>
        /// <remarks>This method doesn't makes any guarantee on which project will be returned in case of multiple selected items from multiple projects</remarks>
        public static Project GetFirstSelectedProject()
        {
            if (_serviceProvider == null)
            {
                return null; // we are not able to decide
            }
            // With exactly one loaded project that project is returned whatever the selection is;
            // LoadedProjects is enumerated twice here, each time asking the solution for a fresh
            // enumerator.
            var firstProject =
                LoadedProjects
                    .Count() == 1 ? LoadedProjects.First() : null;
            if (firstProject != null)
            {
                return GetDTEProjectFromVsProject(firstProject);
            }
            Project dteProject = null;
            var selectedProjects = GetProjectsOfCurrentSelections();
            // Only the first entry of the selection list is used, and its order follows the
            // shell's selection order.
            if (selectedProjects != null && selectedProjects.Count > 0)
            {
                dteProject = GetDTEProjectFromVsProject(selectedProjects[0]);
            }
            return dteProject;
        }

        public static string GetPathRelativeToProjectDir(Project project, string filePath)
        {
            var projectDir = Path.GetDirectoryName(project.FullName);
            string absolutePath = Path.GetFullPath(filePath);
            // The prefix test is case-sensitive, and the result keeps its leading separator, for
            // example "c:\p" and "c:\p\a.c" give "\a.c".
            if (!absolutePath.StartsWith(projectDir))
                return String.Empty;

            return absolutePath.Substring(projectDir.Length);
        }

        public static string GetAbsolutePath(Project project, string projectRelativePath)
        {
            return Path.Combine(Path.GetDirectoryName(project.FullName), projectRelativePath);
        }

        /// <summary>
        /// Checks if the currently selected asf distro is supported
        /// </summary>
        /// <returns>
        /// true if the released distro is supported.
        /// </returns>
        public static bool IsCurrentASFDistributionSupported(FileNode fileNode, string contentId)
        {
            AsfDistribution asfDistribution = null;

            try
            {
                // Any exception while finding the distribution is swallowed and treated as
                // unsupported.
                asfDistribution = GetDistributionForProject(((HierarchyNode)fileNode.ProjectMgr).GetAutomationObject() as Project, contentId);
            }
            catch
            {

            }
            if (asfDistribution == null)
                return false;
            return true;
        }

        /// <summary>
        /// this api returns true for asf file and when build is progress, in debug mode, non released asf distribution is selected
        /// </summary>
        public static void IsSoftwareFrameworkFile(FileNode fileNode, ref ASFQueryStatusResult result)
        {
            // The result starts as NOTSUPPORTED and becomes SUPPORTED only for a framework file
            // when no build or debug session is running and its distribution is found.
            result = ASFQueryStatusResult.NOTSUPPORTED;
            try
            {
                string contentId;
                if (fileNode != null && AsfFileTracker.Instance.IsSoftwareFrameworkFile(fileNode, out contentId))
                {
                    if (!IsBuildInProgress() && !IsDebuggingMode()
                        && IsCurrentASFDistributionSupported(fileNode, contentId))
                    {
                        result = ASFQueryStatusResult.SUPPORTED;
                    }
                    else
                    {
                        result = ASFQueryStatusResult.NOTSUPPORTED;
                    }
                }
            }
            catch (Exception ioex)
            {
                var statusReport = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                if (statusReport != null)
                    statusReport.ReportStatus(new Status(12000, StatusSeverity.Error, "", ioex.InnerException));
                // Combining with NOTSUPPORTED keeps any flags already set on the result.
                result = result | ASFQueryStatusResult.NOTSUPPORTED;
            }
        }

        /// <summary>
        /// Gets the name of the folders of the selected project item
        /// </summary>
        /// <returns>Folder name of the current selected project item</returns>
        public static string GetRelativePathOfSelectedItem()
        {
            var relativePath = string.Empty;
            var projectItem = GetSelectedProjectItem();
            if (projectItem != null)
            {
                // get the FileNode from the project item.
                var selectedFileNode = projectItem.Object as HierarchyNode;
                if (selectedFileNode != null)
                {
                    // Starts from the file name of the Include metadata and prefixes each parent
                    // caption up to the project node, for example "a.c" under "src" gives
                    // "src\a.c".
                    relativePath = Path.GetFileName(selectedFileNode.ItemNode.GetMetadata(ProjectFileConstants.Include));
                    var parent = selectedFileNode.Parent;
                    while (parent != null && !(parent is ProjectNode))
                    {
                        relativePath = Path.Combine(parent.Caption, relativePath);
                        parent = parent.Parent;
                    }
                }
            }
            return relativePath;
        }

        /// <summary>
        /// Gets the name of the folders of the selected project item
        /// </summary>
        /// <returns>Folder name of the current selected project item</returns>
        public static string GetRelativePathOfSelectedItem(HierarchyNode hierarchyNode)
        {
            var relativePath = string.Empty;
            if (hierarchyNode != null)
            {
                relativePath = Path.GetFileName(hierarchyNode.ItemNode.GetMetadata(ProjectFileConstants.Include));
                var parent = hierarchyNode.Parent;
                while (parent != null && !(parent is ProjectNode))
                {
                    relativePath = Path.Combine(parent.Caption, relativePath);
                    parent = parent.Parent;
                }

            }
            return relativePath;
        }

        /// <summary>
        /// Determines whether build is in progress
        /// </summary>
        /// <returns>true if build is in progress</returns>
        public static bool IsBuildInProgress()
        {
            var isBuildInProgress = false;
            try
            {
                var dte = (EnvDTE.DTE)Package.GetGlobalService(typeof(EnvDTE.DTE));
                if (dte != null)
                    isBuildInProgress = dte.Solution.SolutionBuild.BuildState == vsBuildState.vsBuildStateInProgress;
            }
            catch (Exception)
            {
                // Any failure to read the build state counts as no build running.
                isBuildInProgress = false;
            }
            return isBuildInProgress;
        }

        /// <summary>
        /// Determines whether the current project is a c or cpp project
        /// </summary>
        public static bool HasProgrammingLanguage()
        {
            string language;
            return HasProgrammingLanguage(GetFirstSelectedProject(), out language);
        }

        /// <summary>
        /// Determines whether the specified project is a c or cpp project
        /// </summary>
        public static bool HasProgrammingLanguage(Project project, out string programmingLanguage)
        {
            programmingLanguage = String.Empty;
            string language = String.Empty;

            if (project == null)
            {
                return false;
            }
            try
            {
                if (project.Object is AvrProjectNode)
                {
                    var prop =
                        ((ProjectNode)(project.Object as AvrProjectNode)).GetProjectProperty(
                            "Language");
                    language = prop;
                    if (String.IsNullOrEmpty(language))
                    {
                        return false;
                    }

                    // The comparison ignores case; assembly projects report their language but
                    // return false, and any other value leaves the language empty.
                    if (language.ToLower() == "assembly")
                    {
                        programmingLanguage = language.ToLower();
                        return false;
                    }

                    if (language.ToLower() == "c")
                    {
                        programmingLanguage = language.ToLower();
                        return true;
                    }
                    if (language.ToLower() == "cpp")
                    {
                        programmingLanguage = language.ToLower();
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                // The failure is logged only when the language had not been read yet.
                if (String.IsNullOrEmpty(language))
                    Logger.LogMessage(MessageCategory.Info, String.Format(Resources.CouldNotGetLanguageFromTheProject), exception);
            }
            return false;
        }

        /// <summary>
        /// Determines whether the current environment is in the debugger mode or the design mode.
        /// </summary>
        /// <returns>true if in debugging mode else false</returns>
        public static bool IsDebuggingMode()
        {
            var isDebuggingMode = false;
            try
            {
                var dte = (EnvDTE.DTE)Package.GetGlobalService(typeof(EnvDTE.DTE));
                if (dte != null)
                    isDebuggingMode = dte.Debugger.CurrentMode != dbgDebugMode.dbgDesignMode;
            }
            catch (Exception)
            {
                isDebuggingMode = false;
            }
            return isDebuggingMode;
        }

        public static void ExcludeProjectItemsWithMatchingPattern(EnvDTE.Project project, IEnumerable<Regex> regexPatterns, bool invertConfigMatching)
        {
            if (project.ProjectItems != null)
            {
                ExcludeProjectItemsWithMatchingPattern(project.ProjectItems, regexPatterns, string.Empty, invertConfigMatching);
            }
        }

        private static void ExcludeProjectItemsWithMatchingPattern(EnvDTE.ProjectItems projectItems, IEnumerable<Regex> regexPatterns, string parentProjectItemName, bool invertConfigMatching)
        {
            // Items are removed from the collection while the loop walks it, so the sequence is
            // taken from the live collection; a removed item's children are never visited because
            // matchFound skips the recursion.
            foreach (var projectItem in projectItems.Cast<ProjectItem>())
            {
                bool matchFound = false;

                var item = projectItem.Name;
                // Builds a path relative to the project root from the item names, for example
                // "src" and "main.c" give "src\main.c"; the top level gets no leading separator
                // because the parent name is empty there.
                var currentProjectItemName = String.Format("{0}{1}{2}",
                                                           parentProjectItemName ,String.IsNullOrEmpty(parentProjectItemName)? string.Empty : Path.DirectorySeparatorChar.ToString(),
                                                           item);
                foreach (var regex in regexPatterns)
                {
                    MatchCollection matches = regex.Matches(currentProjectItemName);

                    // With invertConfigMatching false, an item is removed when any pattern matches
                    // its path; with it true, the item is removed as soon as one pattern fails to
                    // match, so every pattern must match for the item to stay.
                    if (invertConfigMatching ? matches.Count == 0 : matches.Count > 0)
                    {
                        projectItem.Remove();
                        matchFound = true;
                        break;
                    }
                }
                if (!matchFound && projectItem.ProjectItems != null)
                {
                    ExcludeProjectItemsWithMatchingPattern(projectItem.ProjectItems, regexPatterns,
                                                           currentProjectItemName, invertConfigMatching);
                }
            }
        }

        /// <summary>
        /// Gets the toolchain name.
        /// </summary>
        /// <param name="currentToolChainTag">The current tool chain tag.</param>
        public static string GetToolchain(string currentToolChainTag)
        {
            // Tags are matched exactly and with case; the base, C and CPP variants of a toolchain
            // map to one name, and anything else gives "Unknown".
            switch (currentToolChainTag)
            {
                case "com.Teltarex.AVRGCC32":
                case "com.Teltarex.AVRGCC32.C":
                case "com.Teltarex.AVRGCC32.CPP":
                    return "Avr32Gcc";
                case "com.Teltarex.AVRGCC8":
                case "com.Teltarex.AVRGCC8.C":
                case "com.Teltarex.AVRGCC8.CPP":
                    return "AvrGcc";

                case "com.Teltarex.ARMGCC":
                case "com.Teltarex.ARMGCC.C":
                case "com.Teltarex.ARMGCC.CPP":
                    return "ArmGcc";
                default:
                    return "Unknown";
            }
        }

        public static bool GetAsfXmlAutoGenerationFlag()
        {
            var dte = (EnvDTE.DTE)_serviceProvider.GetService(typeof(EnvDTE.DTE));
            // Throws when the DTE or the setting is unavailable, or when its value is not a bool.
            return (bool)dte.get_Properties("Teltarex Software Framework", "XDK Settings").Item("AsfXmlAutoGenerateFlag").Value;
        }

        /// <summary>
        /// Gets asf Distribuion source object of the current selected project.
        /// </summary>
        public static AsfDistribution GetDistributionForCurrentProject(string id)
        {
            var project = GetFirstSelectedProject();
            return GetDistributionForProject(project, id);
        }

        /// <summary>
        /// Gets asf Distribuion source object of the requested project.
        /// </summary>
        public static AsfDistribution GetDistributionForProject(Project project, string extensionId)
        {
            return project.GetAsfDistribution(extensionId);
        }

        public static string GetRootAsfFolder()
        {
            var asfSoourceFolder =
                        AsfDistributionManager.Instance.GetLatest(GlobalNames.AsfContentId).SrcDir;
            // Returns the first segment of the latest distribution's source directory, for example
            // "a\b\c" gives "a"; Split always yields at least one element.
            var folders = asfSoourceFolder.Split(Path.DirectorySeparatorChar);
            if (folders.Length > 0)
                return folders[0];
            return String.Empty;
        }

        public static String GetProjectThatContainsFile(String file)
        {
            var dte = (EnvDTE.DTE)Package.GetGlobalService(typeof(EnvDTE.DTE));

            var projects = dte.Solution.Projects;
            // The DTE Projects collection is 1-based, hence Item(i + 1).
            for (int i = 0; i < projects.Count; i++)
            {
                Project project = projects.Item(i + 1);
                if (ProjectUtilities.DoesProjectContainFile(project, file)) return project.Name;
            }
            return String.Empty;
        }

        public static bool DoesProjectContainFile(Project project, String file)
        {
            if (project == null) return false;

            // A file that does not exist on disk is never reported as part of a project.
            if (!File.Exists(file)) return false;

            var projPath = Path.GetDirectoryName(project.FullName).ToLower().ReplaceWithAltDirectorySeparator();
            var includePath = file.ToLower().ReplaceWithAltDirectorySeparator();

            // Both paths are lower-cased and use forward slashes before this prefix test, so case
            // and separator style do not matter; a sibling folder whose name starts with the
            // project folder name also passes.
            if (!includePath.StartsWith(projPath))
            {
                return false;
            }

            // Strips the project directory plus a forward slash, so "c:/proj/src/a.c" under
            // "c:/proj" becomes "src/a.c" and is split into "src" and "a.c".
            includePath = includePath.Replace(projPath + "/", "");
            var folderNames = includePath.Split('/');

            var projItems = project.ProjectItems;
            // Walks the project tree one name at a time, matching names case-insensitively; on the
            // first name that is not found the walk stops early.
            foreach (var folder in folderNames)
            {
                var found = false;
                for (int index = 1; index <= projItems.Count; index++)
                {
                    if (String.Compare(projItems.Item(index).Name, folder, true) == 0)
                    {
                        projItems = projItems.Item(index).ProjectItems;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    return false;
                }
            }
            // A walk that stopped partway returns false; otherwise the result says whether the last
            // collection reached is non-null, so a file whose own item has no children may
            // give null here.
            return projItems != null;
        }
    }
}
