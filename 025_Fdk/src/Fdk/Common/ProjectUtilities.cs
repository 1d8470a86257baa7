/*
 * Static helpers over the Visual Studio automation model (EnvDTE) and the managed project system,
 * for AVR projects. They find projects by name, by file path or by the current Solution Explorer
 * selection, and walk project items into path maps. They also add files and folders, remove files,
 * and read toolchain options, output paths and an FDK manifest. Members that read _serviceProvider
 * need SetServiceProvider to have been called first. PopulateSourceFilesInProject and the two
 * Enumerate helpers fill the same pair of dictionaries: in-project files map their URL to whether
 * the build action is Compile, and linked files map their URL to their Link metadata.
 */
using Fdk.Common.FdkManifest;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Project;

using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.VsIde.AvrStudio.Project.Management;

using EnvDTE;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Fdk.Common
{
    /// <summary>
    /// Contains the different utilities to work with the projects.
    /// </summary>
    public static class ProjectUtilities
    {
        /// <summary>  
        /// Service provider used to query the IDE services. 
        /// </summary>  
        static private IServiceProvider _serviceProvider = null;

        /// <summary>
        /// a. Retrieves project.
        /// b. Returns project based on project name.
        /// </summary>
        public static Project GetProject(this string projectName)
        {
            // Gets the DTE through the package's global service and returns the first solution
            // project whose Name equals projectName exactly, using case-sensitive string equality.
            // The result is null when nothing matches; if the global service is not a DTE, the
            // 'as' cast gives null and reading Solution throws NullReferenceException.
            Project answer = System.Linq.Enumerable.FirstOrDefault<Project>(
                System.Linq.Enumerable.Cast<Project>((Package.GetGlobalService(typeof(DTE)) as DTE).Solution.Projects), p => p.Name == projectName);
            return answer;
        }

        /// <summary>  
        /// Sets the service provider. 
        /// </summary>  
        /// <param name="provider">The service provider.</param> 
        public static void SetServiceProvider(IServiceProvider provider)
        {
            // The provider lives in a static field shared by every caller, so a later call
            // replaces it for all of them.
            _serviceProvider = provider;
        }

        /// <summary>  
        /// Determines whether the build action is set to compile or not 
        /// </summary>  
        /// <param name="projectItem">Project item.</param> 
        /// <returns>
        /// 	<c>true</c> if the build action property is set to compile; otherwise, <c>false</c>.
        /// </returns> 
        private static bool IsBuildActionPropertySetToCompile(ProjectItem projectItem)
        {
            // DTE Properties collections are 1-based, so the index runs from 1 through Count
            // inclusive.
            for (int i = 1; i <= projectItem.Properties.Count; i++)
            {
                // Only the first property named BuildAction decides the answer. An item without
                // such a property counts as not Compile.
                if (projectItem.Properties.Item(i).Name == "BuildAction")
                {
                    if ((Microsoft.VisualStudio.Project.BuildAction)projectItem.Properties.Item(i).Value == Microsoft.VisualStudio.Project.BuildAction.Compile)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>  
        /// Gets the project hierarchy. 
        /// </summary>  
        /// <param name="project">Requested Project.</param> 
        /// <returns>IVsHierarchy instance of the project.</returns> 
        public static IVsHierarchy GetProjectHierarchy(Project project)
        {
            // A null project gives null. Otherwise the automation object must implement IVsProject
            // and IVsHierarchy, or the 'as' casts yield null.
            if (project != null)
            {
                /* Convert to a Dte Project*/
                IVsProject vsProject = project.Object as IVsProject;
                return vsProject as IVsHierarchy;
            }
            return null;
        }

        /// <summary>
        /// Reads a project property on the WPF application dispatcher. Invoke is synchronous, so
        /// the caller blocks until the lambda has written the value into the captured local. When
        /// there is no dispatcher, the result stays an empty string.
        /// </summary>
        public static string GetProjectPropertyDispatcher(this AvrProjectNode projectNode, string propertyName)
        {
            string urlLiteral = string.Empty;
            if (System.Windows.Application.Current.Dispatcher != null)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    urlLiteral = (projectNode as ProjectNode).GetProjectProperty(propertyName);
                }));
            }
            return urlLiteral;
        }

        /// <summary>
        /// Builds the file maps for a whole project. A null project gives a fresh ProjectItemsInfo
        /// without filling it. Top-level items are walked one by one, files and folders are
        /// dispatched to the recursive helpers, and both dictionaries are attached to the result at
        /// the end.
        /// </summary>
        public static ProjectItemsInfo PopulateSourceFilesInProject(EnvDTE.Project project)
        {
            if (project == null)
            {
                return new ProjectItemsInfo();
            }
            IEnumerator ProjectItemEnum = project.ProjectItems.GetEnumerator();
            // Keys ignore case, so two URLs that differ only in letter case share one entry.
            Dictionary<string, bool> projectItems = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, string> linkFiles = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            ProjectItemsInfo projectItemsInfo = new ProjectItemsInfo();
            while (ProjectItemEnum.MoveNext())
            {
                EnvDTE.ProjectItem item = (EnvDTE.ProjectItem)ProjectItemEnum.Current;
                // The three container nodes are skipped by exact, case-sensitive name, which also
                // keeps their children out of the maps.
                if (!(item.Name.Equals("Dependencies") || item.Name.Equals("Output Files") || item.Name.Equals("Libraries")))
                {
                    if (item.Properties != null)
                    {
                        // Computed before the kind checks so the file branches can use it; for
                        // folders it goes unused.
                        bool isBuildActionPropertySetToCompile = IsBuildActionPropertySetToCompile(item);
                        EnvDTE.Property linkProperty = item.Properties.Item("IsNonMemberItem");
                        // When the IsNonMemberItem property exists, only items whose value reads
                        // "False" (real project members) are collected, and non-member items are
                        // skipped together with their children. When the property is null, the
                        // item is treated as a member.
                        if (linkProperty != null)
                        {
                            if (linkProperty.Value.ToString() == "False")
                            {
                                if (string.Compare(item.Kind, VSConstants.ItemTypeGuid.PhysicalFile_string, true) == 0)
                                {
                                    dynamic itemNode = item.Object;
                                    // Empty or missing Link metadata marks a file that lives in
                                    // the project. A non-empty value marks a linked file, which
                                    // goes into linkFiles with that link value.
                                    dynamic url = itemNode.ItemNode.GetMetadata("Link");
                                    if (string.IsNullOrEmpty(url))
                                    {
                                        // Indexer assignment, so a repeated URL just overwrites
                                        // the earlier Compile flag.
                                        projectItems[itemNode.Url] = isBuildActionPropertySetToCompile;
                                    }
                                    else
                                    {
                                        // Dictionary.Add throws ArgumentException if another
                                        // linked file with the same URL, ignoring case, was
                                        // already recorded.
                                        linkFiles.Add(itemNode.Url, url);
                                    }
                                    // A file node can have child items. Those children are read
                                    // one level deep into the same maps.
                                    EnumerateFilesInFileItem(item, projectItems, linkFiles);
                                }
                                else if (string.Compare(item.Kind, VSConstants.ItemTypeGuid.PhysicalFolder_string, true) == 0)
                                {
                                    // Folders are walked recursively, through every nested folder.
                                    EnumerateFilesInFolderItem(item, projectItems, linkFiles);
                                }
                            }
                        }
                        else
                        {
                            // Same handling as the member branch above, used when the item has no
                            // IsNonMemberItem property.
                            if (string.Compare(item.Kind, VSConstants.ItemTypeGuid.PhysicalFile_string, true) == 0)
                            {
                                dynamic itemNode = item.Object;
                                dynamic url = itemNode.ItemNode.GetMetadata("Link");
                                if (string.IsNullOrEmpty(url))
                                {
                                    projectItems[itemNode.Url] = isBuildActionPropertySetToCompile;
                                }
                                else
                                {
                                    linkFiles.Add(itemNode.Url, url);
                                }
                                EnumerateFilesInFileItem(item, projectItems, linkFiles);
                            }
                            else if (string.Compare(item.Kind, VSConstants.ItemTypeGuid.PhysicalFolder_string, true) == 0)
                            {
                                EnumerateFilesInFolderItem(item, projectItems, linkFiles);
                            }
                        }
                    }

                }
            }

            projectItemsInfo.ProjectItems = projectItems;
            projectItemsInfo.LinkFiles = linkFiles;

            return projectItemsInfo;
        }


        /// <summary>  
        /// Creates the folder. 
        /// </summary>  
        /// <param name="folderName">Name of the folder.</param> 
        /// <param name="projectItems">The project items.</param> 
        /// <returns>Project item of the constructed folder.</returns> 
        public static ProjectItem CreateFolder(this string folderName, ProjectItems projectItems, out bool alreadyExists)
        {
            // Looks only at the direct children of projectItems for a physical folder whose name
            // matches, ignoring case, and reuses the first match. Otherwise it adds a new folder.
            // Example: asking for "Src" when "src" exists returns the existing item with
            // alreadyExists true.
            if (folderName == null)
            {
                throw new ArgumentNullException("folderName");
            }
            if (projectItems == null)
            {
                throw new ArgumentNullException("projectItems");
            }
            ProjectItem folder = null;
            alreadyExists = false;
            foreach (ProjectItem item in projectItems)
            {
                if (string.Compare(item.Kind, VSConstants.ItemTypeGuid.PhysicalFolder_string, true) == 0 && string.Compare(item.Name, folderName, true) == 0)
                {
                    folder = item;
                    alreadyExists = true;
                    break;
                }
            }
            if (!alreadyExists)
            {
                folder = projectItems.AddFolder(folderName, VSConstants.ItemTypeGuid.PhysicalFolder_string);
            }
            return folder;
        }

        /// <summary>  
        /// Gets the project file path. 
        /// </summary>  
        /// <param name="project">Project.</param>
        /// <returns>Project file path.</returns>
        public static string GetProjectFilePath(IVsProject project)
        {
            string name;
            // Asking for the moniker of the root item returns the path of the project file itself.
            // The HRESULT is not checked, so on failure the result is whatever GetMkDocument left
            // in name.
            project.GetMkDocument((uint)VSConstants.VSITEMID.Root, out name);
            return name;
        }

        /// <summary>  
        /// Gets the DTE project from vs project. 
        /// </summary>  
        /// <param name="vsProject">Visual Studio project.</param> 
        /// <returns>Project.</returns> 
        public static Project GetDteProjectFromVsProject(IVsProject vsProject)
        {
            // The search below does not run for a null project.
            if (vsProject == null)
            {
                throw new ArgumentNullException("vsProject");
            }

            Project retVal = null;
            var projPath = GetProjectFilePath(vsProject);
            // An empty or null path returns null without touching the DTE.
            if (!string.IsNullOrEmpty(projPath))
            {
                // Depends on SetServiceProvider having stored a provider; a null _serviceProvider
                // throws here.
                DTE dte = _serviceProvider.GetService(typeof(DTE)) as DTE;
                if (dte != null)
                {
                    foreach (Project proj in dte.Solution.Projects)
                    {
                        // Projects with null ProjectItems are skipped, and FullName is compared
                        // with the path ignoring case. The loop does not stop early, so if several
                        // projects match, the last one wins.
                        if (proj.ProjectItems != null && string.Compare(proj.FullName, projPath, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            retVal = proj;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>  
        /// Gets the currently selected projects in the solution. 
        /// </summary> 
        /// <returns>IEnumerable of VsProjects(Will be only one)</returns> 
        public static IList<IVsProject> GetProjectsOfCurrentSelections()
        {
            // Collects the distinct projects behind the current selection. The list is empty when
            // nothing maps to a project.
            List<IVsProject> selectedProjects = new List<IVsProject>();
            IVsMultiItemSelect multiSelect = null;
            IntPtr selectionContainer = IntPtr.Zero;

            // The returned item id equals VSITEMID_SELECTION when several items are selected; then
            // multiSelect carries them.
            uint selectCount = GetSelectionItemID(out multiSelect, out selectionContainer);
            if (selectCount == VSConstants.VSITEMID_SELECTION)
            {
                // Get the details of the selection
                uint itemCount;
                int isSingleHierarchy;
                // itemCount sizes the array that GetSelectedItems fills next.
                multiSelect.GetSelectionInfo(out itemCount, out isSingleHierarchy);

                // Get the details of each selection
                VSITEMSELECTION[] vsItemSelections = new VSITEMSELECTION[itemCount];
                multiSelect.GetSelectedItems(0, itemCount, vsItemSelections);

                // Coz, each hierarchy may have same item Id
                foreach (VSITEMSELECTION vsItemSelection in vsItemSelections)
                {
                    // GetProjectOfItem ignores the item id and only casts the hierarchy. Several
                    // selected items in one project therefore resolve to the same object, and
                    // Contains keeps it to one entry.
                    IVsProject vsProject = GetProjectOfItem(vsItemSelection.pHier, vsItemSelection.itemid);
                    if ((null != vsProject) && !selectedProjects.Contains(vsProject))
                    {
                        selectedProjects.Add(vsProject);
                    }
                }
            }
            else
            {
                // Project is chosen from root. 
                if (selectionContainer != System.IntPtr.Zero)
                {
                    // For a single selection the raw hierarchy pointer is wrapped in a runtime
                    // callable wrapper. Here selectCount holds that item's id, not a count.
                    IVsProject vsProject = GetProjectOfItem((IVsHierarchy)(Marshal.GetUniqueObjectForIUnknown(selectionContainer)), selectCount);
                    if (null != vsProject)
                    {
                        selectedProjects.Add(vsProject);
                    }
                }
            }

            return selectedProjects;
        }

        /// <summary>
        /// Gets the project item
        /// </summary>
        /// <param name="itemName">Project item name to be returned.</param>
        /// <param name="projectItems">All the project items.</param>
        /// <returns>Matched ProjectItem</returns>
        public static ProjectItem GetProjectItem(string itemName, ProjectItems projectItems, string projectItemType, out bool exists)
        {
            // Searches only the direct children of projectItems. A null or empty projectItemType
            // matches any kind; otherwise Kind must equal it, ignoring case. Names are also
            // compared ignoring case, the first match wins, and exists is true exactly when a
            // match was returned.
            if (itemName == null)
            {
                throw new ArgumentNullException("itemName");
            }
            if (projectItems == null)
            {
                throw new ArgumentNullException("projectItems");
            }
            ProjectItem retVal = null;
            exists = false;

            foreach (ProjectItem item in projectItems)
            {
                bool isMatched = true;
                if (!string.IsNullOrEmpty(projectItemType))
                {
                    isMatched = string.Compare(item.Kind, projectItemType, true) == 0;
                }

                if (isMatched && string.Compare(item.Name, itemName, true) == 0)
                {
                    retVal = item;
                    exists = true;
                    break;
                }
            }
            return retVal;
        }


        /// <summary>
        /// Count() and First() each enumerate the lazy LoadedProjects sequence, so the solution is
        /// queried twice. With exactly one loaded project that project is returned whatever is
        /// selected. Otherwise the first selected project is used, or null if there is none.
        /// </summary>
        public static Project GetFirstSelectedProject()
        {
            var vsProjects = LoadedProjects;

            // However if there is only one project in the solution, 
            // we will check for that first even if that project was not actually selected.
            if (vsProjects.Count() == 1)
            {
                return GetDteProjectFromVsProject(vsProjects.First());
            }
            else
            {
                Project DTEProject = null;
                var currSelecetedProjects = GetProjectsOfCurrentSelections();
                if (currSelecetedProjects != null && currSelecetedProjects.Count > 0)
                {
                    DTEProject = GetDteProjectFromVsProject(currSelecetedProjects[0]);
                }
                return DTEProject;
            }
        }

        /// <summary>
        /// Null gives an empty string; otherwise the directory that contains the project file.
        /// </summary>
        public static string GetProjectDirectory(Project project)
        {
            var projectDir = "";
            if (project != null)
            {
                projectDir = Path.GetDirectoryName(project.FullName);
            }
            return projectDir;
        }
        /// <summary>  
        /// Get the file from project 
        /// </summary>
        /// <param name="project">The project to search.</param>
        /// <param name="fileName">Name of the file to look for.</param>
        /// <returns>Full path of the matching file, or an empty string.</returns>
        public static string GetProjectItem(this Project project, string fileName)
        {
            // Rebuilds the full file map on every call and matches only the file-name part,
            // ignoring case. Only in-project files are searched, not linked ones; the first hit in
            // dictionary order is returned, and an empty string when nothing matches.
            foreach (string item in ProjectUtilities.PopulateSourceFilesInProject(project).ProjectItems.Keys)
            {
                string name = Path.GetFileName(item);
                if (name != null && name.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                    return item;
            }

            return string.Empty;
        }

        /// <summary>  
        /// Adds the item to the project. 
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="fullPathToFile">The full path to file.</param>
        /// <param name="relativePathToProject">The relative path to project.</param>
        public static void AddItemToProject(Project project, string fullPathToFile, string relativePathToProject)
        {
            // A null project or one without a file path is left untouched.
            if (project == null || string.IsNullOrEmpty(project.FullName))
            {
                return;
            }
            ProjectItems currentProjectItems = project.ProjectItems;

            var projectDir = Path.GetDirectoryName(project.FullName);
            if (projectDir != null)
            {
                // Backslashes become forward slashes so the prefix removal and the split on '/'
                // below work on a single separator.
                string projectPath = projectDir.Replace("\\", "/") + "/";
                if (fullPathToFile != null)
                {
                    // Example: project file C:\P\a.cproj with relative path "src\drv\x.c" gives
                    // targetPath "C:/P/src/drv/x.c". The copy that follows overwrites an existing
                    // target file.
                    string targetPath = Path.Combine(projectPath, relativePathToProject).Replace("\\", "/");
                    // Create destination directory if it does not exist
                    string currentPath = Path.GetDirectoryName(targetPath);
                    if ((currentPath != null) && !Directory.Exists(currentPath))
                    {
                        Directory.CreateDirectory(currentPath);
                    }

                    // Add file to destination
                    File.Copy(fullPathToFile, targetPath, true);
                    // Removing the lower-cased project prefix and splitting gives
                    // ["src","drv","x.c"]. Every entry but the last is a folder, so the loop gets
                    // or creates "src" and then "drv" inside it. Folder names are lower-cased
                    // because the path was.
                    var multilevelFolders = targetPath.ToLower().Replace(projectPath.ToLower(), "").Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (multilevelFolders.Length > 1)
                    {
                        for (int i = 0; i < multilevelFolders.Length - 1; i++)
                        {
                            bool alreadyExists = false;
                            ProjectItem itemFolder = CreateFolder(multilevelFolders[i], currentProjectItems, out alreadyExists);
                            currentProjectItems = itemFolder.ProjectItems;
                        }
                    }
                    // The file is registered in the innermost folder's collection, and its build
                    // action is then set to None.
                    ProjectItem proItem = currentProjectItems.AddFromFile(targetPath);
                    SetBuildAction(proItem, Microsoft.VisualStudio.Project.BuildAction.None);
                }
            }
        }


        /// <summary>
        /// This method searches the error list, for a collection that has a
        /// description that contains the Error String, and returns a boolean
        /// State.
        /// </summary>
        /// <param name="errorlistProvider">The error list provider.</param>
        public static bool HasErrors(ErrorListProvider errorlistProvider)
        {
            // Returns true at the first task whose category is Error; warnings and messages are
            // ignored. A null provider gives false.
            if (errorlistProvider != null)
            {
                //Check the tasks count greater than zero and error category must be equal to error.
                foreach (ErrorTask errorTask in errorlistProvider.Tasks)
                {
                    if (errorTask.ErrorCategory == TaskErrorCategory.Error)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Nothing happens for a null projectNode. The parent folder is looked up among the direct
        /// children of projectItems and created when missing. The file is added through the project
        /// node only when the folder's automation object is a FolderNode.
        /// </summary>
        public static void AddFileItemToTheProject(ProjectNode projectNode, EnvDTE.ProjectItems projectItems, string absoluteFilePath, string parentFolderName, bool isAddAsLink)
        {
            if (projectNode != null)
            {
                ProjectItem project = null;
               
                VSADDRESULT[] results = new VSADDRESULT[1];
                bool alreadyExists = false;
                project = GetProjectItem(parentFolderName, projectItems, VSConstants.ItemTypeGuid.PhysicalFolder_string, out alreadyExists);
                if (project == null)
                {
                    bool existne = false;
                    // Lookup ignores case, so the lower-casing only shapes the name of a folder
                    // created here.
                    project = CreateFolder(parentFolderName.ToLower(), projectItems, out existne);
                }
                if (project != null)
                {
                    var parentFolder = project.Object as FolderNode;
                    if (parentFolder != null)
                    {
                        // A link references the file where it is. The open-file operation adds the
                        // existing file as a regular item.
                        VSADDITEMOPERATION vsOperation = isAddAsLink ? VSADDITEMOPERATION.VSADDITEMOP_LINKTOFILE : VSADDITEMOPERATION.VSADDITEMOP_OPENFILE;
                        // The count 1 matches the single path in the array, and IntPtr.Zero gives
                        // no dialog owner window. The add results are not read afterwards.
                        projectNode.AddItem(parentFolder.ID, vsOperation, Path.GetFileName(absoluteFilePath), 1, new string[] { absoluteFilePath }, IntPtr.Zero, results);
                    }
                }               
            }
        }
        
        public static void RemoveFileItemFromTheProject(ProjectNode projectNode, EnvDTE.ProjectItems projectItems, string fileTobeRemoved, string parentFolderName, bool removeFromStorage)
        {
            var alreadyExists = false;
            // Both the folder and the file are searched in direct children only, so the file must
            // sit directly inside that folder.
            ProjectItem parentProject = GetProjectItem(parentFolderName, projectItems, VSConstants.ItemTypeGuid.PhysicalFolder_string, out alreadyExists);
            if (parentProject != null)
            {                
                ProjectItem projectItem = GetProjectItem(fileTobeRemoved, parentProject.ProjectItems, VSConstants.ItemTypeGuid.PhysicalFile_string, out alreadyExists);
                // A file that is not found ends the call quietly.
                if (!alreadyExists)
                {
                    return;
                }
                if (projectItem != null && projectNode != null)
                {
                    var fileNode = projectItem.Object as FileNode;
                    if (fileNode != null)
                    {
                        int result;
                        // The item is removed by its node id through the project node; the output
                        // result code is not inspected.
                        projectNode.RemoveItem(0, fileNode.ID, out result);                        
                    }                    
                }
            }
        }

        public static string GetProjectToolchainName(Project project)
        {
            // A project whose automation object is not an AvrProjectNode yields an empty toolchain
            // name.
            AvrProjectNode avrProjectnode = project.Object as AvrProjectNode;
            var toolChainName = string.Empty;
            if (avrProjectnode != null)
            {
                toolChainName = avrProjectnode.GetProjectPropertyDispatcher("ToolchainName");
            }
            return toolChainName;
        }
        
        /// <summary>
        /// Validates the project and its active configuration, then derives toolchain options from
        /// that configuration and adds the outputs of referenced projects as libraries.
        /// </summary>
        public static ProjectToolchainOptions GetProjectToolchainOptions(Project project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project", "GetProjectToolchainOptions failed");
            }
            var avrProjectnode = project.Object as AvrProjectNode;
            if (avrProjectnode == null || avrProjectnode.ConfigurationManager == null ||
                avrProjectnode.ConfigurationManager.GetActiveConfigProperties() == null)
            {
                throw new ArgumentException("Unable to get project active configuration");
            }
            // CopyProjectToolchainOptions may hand back the active configuration's own object, in
            // which case the reference step below changes that object directly.
            ProjectToolchainOptions projectToolChainOptions = CopyProjectToolchainOptions(avrProjectnode.ConfigurationManager.GetActiveConfigProperties().ToolchainOptions, avrProjectnode);
            IncludeProjectReference(projectToolChainOptions, avrProjectnode);
            return projectToolChainOptions;
        }

        /// <summary>
        /// Starts from the given options as the fallback result. Only for language "C" or "CPP"
        /// (exact match), with a toolchain that implements the matching compiler interface, is a
        /// new object built from the options' ToString() form and the selected device. In every
        /// other case the same instance comes back.
        /// </summary>
        private static ProjectToolchainOptions CopyProjectToolchainOptions(ProjectToolchainOptions toolchainOptions, AvrProjectNode projectNode)
        {
            ProjectToolchainOptions projectToolchainOptions = toolchainOptions;
            var projectDeviceSelected = projectNode.GetProjectPropertyDispatcher("avrdevice");
            var projectLanguage = projectNode.GetProjectPropertyDispatcher("Language");

		    var currentToolchain = projectNode.GetCurrentToolchain();
            if (projectLanguage == "C" && currentToolchain != null)
            {
                var toolChainOptions = currentToolchain as ICCompilerToolchain;
                if (toolChainOptions != null)
                {
                    projectToolchainOptions = toolChainOptions.CreateProjectToolchainOptions(toolchainOptions.ToString(), projectDeviceSelected);
                }
            }
            else if (projectLanguage == "CPP" && currentToolchain != null)
            {
                ICppCompilerToolchain toolChainOptions = currentToolchain as ICppCompilerToolchain;
                if (toolChainOptions != null)
                {
                    projectToolchainOptions = toolChainOptions.CreateProjectToolchainOptions(toolchainOptions.ToString(), projectDeviceSelected);
                }
            }
            return projectToolchainOptions;
        }

        /// <summary>
        /// For each project reference, scans the loaded projects for an AVR project whose project
        /// GUID equals the referenced GUID, then appends that project's active output file to
        /// Libraries and its output directory to LibrarySearchPaths. Each reference rescans all
        /// loaded projects and maps each one to a DTE project.
        /// </summary>
        private static void IncludeProjectReference(ProjectToolchainOptions toolchainOptions, AvrProjectNode projectNode)
        {
            //Verify the toolchain linker properties object is created.
            if (toolchainOptions.Linker == null || toolchainOptions.Linker.Libraries == null || toolchainOptions.Linker.LibrarySearchPaths == null)
            {
                return;
            }

            //Verify the reference container interface object is created.
            var referenceContainerType = ((ProjectNode)projectNode).GetReferenceContainer();
            if (referenceContainerType == null)
            {
                return;
            }

            // Prepare the library file and output directory accordingly.
            foreach (var refNode in referenceContainerType.EnumReferences())
            {
                var projRefNode = refNode as ProjectReferenceNode;
                if (projRefNode != null)
                {
                    foreach (var whichProject in LoadedProjects)
                    {
                        var currentProject = GetDteProjectFromVsProject(whichProject);
                        if (currentProject != null && currentProject.Object != null)
                        {
                            var projectNodeReferance = currentProject.Object as AvrProjectNode;
                            if (projectNodeReferance != null)
                            {
                                Guid projectGuid = new Guid();
                                // projectGuid starts empty and is overwritten with the root item's
                                // project id GUID. The call's return code is not checked.
                                projectNodeReferance.GetGuidProperty((uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_ProjectIDGuid, ref projectGuid);
                                if (projRefNode.ReferencedProjectGuid.Equals(projectGuid))
                                {
                                    var referenceProjectOutputDir = projectNodeReferance.ConfigurationManager.GetActiveConfigProperties().OutputDirectory;
                                    var referenceProjectOutputFile = projectNodeReferance.ConfigurationManager.GetActiveConfigProperties().OutputFile;
                                    toolchainOptions.Linker.Libraries.Add(referenceProjectOutputFile);
                                    toolchainOptions.Linker.LibrarySearchPaths.Add(referenceProjectOutputDir);
                                    // Only the first matching project is used for each reference.
                                    break; 
                                }
                            }
                        }
                    }
                }
            }   
        }
      
        /// <summary>
        /// Rejects null and non-AVR projects with exceptions and returns whatever toolchain the
        /// node reports as current.
        /// </summary>
        public static IToolchain GetToolchain(Project project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project", "GetToolchain failed");
            }
            var avrProjectnode = project.Object as AvrProjectNode;
            if (avrProjectnode == null)
            {
                throw new ArgumentException("project is not of type AvrProjectNode.");
            }
            return avrProjectnode.GetCurrentToolchain();
        }

        /// <summary>
        /// Same validation as GetProjectToolchainOptions. The directory is returned as stored in
        /// the active configuration.
        /// </summary>
        public static string GetProjectOutputDirectory(Project project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project", "GetProjectOutputDirectory failed");
            }
            var avrProjectnode = project.Object as AvrProjectNode;
            if (avrProjectnode == null || avrProjectnode.ConfigurationManager == null ||
                avrProjectnode.ConfigurationManager.GetActiveConfigProperties() == null)
            {
                throw new ArgumentException("Unable to get project active configuration.");
            }
            return avrProjectnode.ConfigurationManager.GetActiveConfigProperties().OutputDirectory;
        }

        /// <summary>
        /// Gets the project's FDK manifest information.
        /// </summary>
        /// <param name="project">Project instance</param>
        /// <returns><see cref="FdkManifestInfo"/> instance</returns>
        public static FdkManifestInfo GetFdkManifestInfo(Project project)
        {
            // Looks for an in-project file named extension.xdkmanifest, ignoring case. When it is
            // not found the path is empty, File.Exists is false and the result stays null. The
            // reader runs only for a file that exists on disk.
            string xdkManifestFilePath = GetProjectItem(project, "extension.xdkmanifest");
            FdkManifestInfo fdkManifestInfo = null;
            if (File.Exists(xdkManifestFilePath))
            {
                fdkManifestInfo = FdkManifestReader.Read(xdkManifestFilePath);
            }
            return fdkManifestInfo;
        }

        /// <summary>  
        /// Gets the by project of hierarchy. 
        /// </summary>  
        /// <param name="hierarchy">Hierarchy.</param> 
        /// <param name="itemID">Item ID.</param> 
        /// <returns>Vs project.</returns> 
        static private IVsProject GetProjectOfItem(IVsHierarchy hierarchy, uint itemID)
        {
            // The item id is ignored. The result is null when the hierarchy does not implement
            // IVsProject.
            return hierarchy as IVsProject;
        }

        /// <summary>  
        /// Gets the ID of active project item. 
        /// </summary> 
        /// <returns>Item ID of the selected item.</returns> 
        static private uint GetSelectionItemID(out IVsMultiItemSelect multiSelect, out IntPtr hierarchyPtr)
        {
            // Needs the stored service provider. GetCurrentSelection returns the hierarchy
            // pointer, item id, multi-select object and selection container together.
            IVsMonitorSelection VsMonitorSelection = _serviceProvider.GetService(typeof(IVsMonitorSelection)) as IVsMonitorSelection;
            hierarchyPtr = System.IntPtr.Zero;
            uint itemId = 0;
            multiSelect = null;
            IntPtr selectionContainer = System.IntPtr.Zero;
            VsMonitorSelection.GetCurrentSelection(out hierarchyPtr, out itemId, out multiSelect, out selectionContainer);
            // Only the container pointer is released here because nothing uses it. The hierarchy
            // pointer is handed on to the caller.
            if (System.IntPtr.Zero != selectionContainer)
            {
                Marshal.Release(selectionContainer);
                selectionContainer = System.IntPtr.Zero;
            }
            return itemId;
        }

        /// <summary>
        /// Recursive walk of a folder into the same two maps. Unlike the top level, it applies no
        /// IsNonMemberItem or name filter, so non-member files inside folders are collected too.
        /// </summary>
        static void EnumerateFilesInFolderItem(ProjectItem item, Dictionary<string, bool> filePaths, Dictionary<string, string> linkFiles)
        {
            if (item.ProjectItems == null)
                return;

            IEnumerator ProjectItemEnum = item.ProjectItems.GetEnumerator();
            while (ProjectItemEnum.MoveNext())
            {
                EnvDTE.ProjectItem currentItem = (EnvDTE.ProjectItem)ProjectItemEnum.Current;
                if (currentItem != null)
                {
                    // The dynamic Object must expose ItemNode and Url at run time, or the binder
                    // throws RuntimeBinderException when they are used.
                    dynamic itemNode = currentItem.Object;

                    if (string.Compare(currentItem.Kind, VSConstants.ItemTypeGuid.PhysicalFile_string, true) == 0)
                    {
                        bool isBuildActionPropertySetToCompile = IsBuildActionPropertySetToCompile(currentItem);
                        dynamic url = itemNode.ItemNode.GetMetadata("Link");
                        if (string.IsNullOrEmpty(url))
                        {
                            filePaths[itemNode.Url] = isBuildActionPropertySetToCompile;
                        }
                        else
                        {
                            linkFiles.Add(itemNode.Url, url);
                        }
                        // Children of each file are read one level deep, as at the top level.
                        EnumerateFilesInFileItem(currentItem, filePaths, linkFiles);
                    }

                    // A separate if rather than else-if; a Kind cannot equal both the file and
                    // folder GUIDs, so at most one branch runs.
                    if (string.Compare(currentItem.Kind, VSConstants.ItemTypeGuid.PhysicalFolder_string, true) == 0)
                    {
                        EnumerateFilesInFolderItem(currentItem, filePaths, linkFiles);
                    }
                }
            }
        }

        /// <summary>
        /// Reads only the direct children of a file item. File children are recorded; folders and
        /// deeper levels are not visited.
        /// </summary>
        static void EnumerateFilesInFileItem(ProjectItem item, Dictionary<string, bool> filePaths, Dictionary<string, string> linkFiles)
        {
            if (item.ProjectItems == null)
                return;


            IEnumerator ProjectItemEnum = item.ProjectItems.GetEnumerator();
            while (ProjectItemEnum.MoveNext())
            {
                EnvDTE.ProjectItem currentItem = (EnvDTE.ProjectItem)ProjectItemEnum.Current;
                if (currentItem != null)
                {
                    dynamic itemNode = currentItem.Object;

                    if (string.Compare(currentItem.Kind, VSConstants.ItemTypeGuid.PhysicalFile_string, true) == 0)
                    {
                        bool isBuildActionPropertySetToCompile = IsBuildActionPropertySetToCompile(currentItem);
                        dynamic url = itemNode.ItemNode.GetMetadata("Link");
                        if (string.IsNullOrEmpty(url))
                        {
                            filePaths[itemNode.Url] = isBuildActionPropertySetToCompile;
                        }
                        else
                        {
                            linkFiles.Add(itemNode.Url, url);
                        }
                    }
                }
            }
        }

        /// <summary>  
        /// Gets the loaded projects. 
        /// </summary>  
        /// <value>Loaded projects.</value>
        private static IEnumerable<IVsProject> LoadedProjects
        {
            get
            {
                // Every enumeration asks IVsSolution afresh, because the property is a lazy
                // iterator. Every loaded hierarchy must implement IVsProject, or the direct cast
                // throws InvalidCastException.
                IVsSolution solution = _serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution;

                IEnumHierarchies projEnum = null;
                Guid guid = Guid.Empty;
                // EPF_LOADEDINSOLUTION leaves out unloaded projects, and the empty GUID means
                // projects of every type.
                solution.GetProjectEnum((uint)__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION, ref guid, out projEnum);

                IVsHierarchy[] hierarchy = new IVsHierarchy[1];
                uint fetched = 0;
                projEnum.Reset();
                // Next returns 0 (S_OK) while items come back. The loop stops on any other code or
                // when fewer than one item was fetched.
                while (projEnum.Next(1, hierarchy, out fetched) == 0)
                {
                    if (fetched == 1)
                        yield return (IVsProject)hierarchy[0];
                    else
                        yield break;
                }
            }
        }

        /// <summary>
        /// Helper function to set the buildAction for a given project item
        /// </summary>
        /// <param name="projectItem">The project item to update.</param>
        /// <param name="buildAction">The build action to set.</param>
        private static void SetBuildAction(ProjectItem projectItem, Microsoft.VisualStudio.Project.BuildAction buildAction)
        {
            // A null item is ignored. Only the first property named BuildAction is set, from the
            // 1-based collection, and an item without one is left unchanged.
            if (projectItem != null)
            {
                for (int i = 1; i <= projectItem.Properties.Count; i++)
                {
                    if (projectItem.Properties.Item(i).Name == "BuildAction")
                    {
                        projectItem.Properties.Item(i).Value = buildAction;
                        break;
                    }
                }
            }
        }
    }

}
