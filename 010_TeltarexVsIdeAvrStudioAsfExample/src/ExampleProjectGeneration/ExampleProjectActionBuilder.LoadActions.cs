/*
 * Builds the ordered list of project actions that either set up or tear down an example project,
 * depending on IsActionAdd. One method walks the generator's toolchain settings and the partial
 * class's file, library, include and define collections, turning each entry into a matching
 * add/import or remove/delete action. Entries that are not project files are inserted at the front
 * of the list instead of appended. Directories of imported sources are collected along the way and
 * passed at the end to AddASfXmlActions, whose actions close the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
using IronPython.Runtime;
using IronPython.Runtime.Operations;
using Microsoft.Win32;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider;
namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
    /// <summary>
    /// This class uses the project generator object to create action list that would be applied to the avr solution.
    /// </summary>
    public partial class ExampleProjectActionBuilder
    {

        /// <summary>
        /// Returns a new list on each call. In add mode, non-project file imports are inserted at
        /// index 0, so they end up ahead of everything else, including the device series and
        /// toolchain actions. Among themselves they come in reverse order of visiting: the last one
        /// inserted comes first.
        /// </summary>
        private IList<IModuleActionInfo> LoadActions()
        {
            IList<IModuleActionInfo> actionList = new List<IModuleActionInfo>();

            // Maps a source directory to the distribution of the first file seen in it; later
            // files from the same directory never overwrite the entry. It is filled only when
            // addProductRootForAllFolders is true, and otherwise reaches AddASfXmlActions empty.
            IDictionary<string, AsfDistribution> pathToDistributionMap = new Dictionary<string, AsfDistribution>();

            //Only for custom distribution projects that can add files as links
            bool addProductRootForAllFolders = _isCustomDistributionProject && GlobalCanAddAsLink;

            // Device series is only set when adding; removal emits nothing for it, and an empty
            // series skips the action even in add mode.
            if (IsActionAdd && !string.IsNullOrEmpty(ProjectTemplateData.DeviceSeries))
            {
                DeviceSeriesActionInfo deviceSeriesActionInfo = new DeviceSeriesActionInfo();
                deviceSeriesActionInfo.DeviceSeries = ProjectTemplateData.DeviceSeries;
                deviceSeriesActionInfo.Device = ProjectTemplateData.Device;
                actionList.Add(deviceSeriesActionInfo);
            }

            // The compiler map is taken from the second tuple element only when it is a
            // PythonDictionary; otherwise null is handed to every per-toolchain call below.
            PythonTuple toolchainConfiguration = _projectGenerator.GetToolchainConfiguration();

            PythonDictionary compilerMap = null;
            if(toolchainConfiguration.Count > 1 && toolchainConfiguration[1] is PythonDictionary)
            {
                compilerMap = toolchainConfiguration[1] as PythonDictionary;
            }

            PythonDictionary projectToolchainSettings = _projectGenerator.ProjectToolchainSettings;
            // Each toolchain key of the generator's settings yields its own batch of configuration
            // actions, appended in key order.
            foreach(dynamic toolchainType in projectToolchainSettings.Keys)
            {
                List<IModuleActionInfo> configurationActions = GetActionsForConfigurationSettings(toolchainType.ToString(), projectToolchainSettings.get(toolchainType), compilerMap);
                configurationActions.ForEach(actionList.Add);
            }


            // User libraries are processed in three passes over the same keys: file import/delete,
            // library name, then library folder path. All actions of one pass precede those of the
            // next.
            foreach (string path in UserLibraries.Keys)
            {
                ImportFileInfo fileInfo = this.UserLibraries[path];
                if (this.IsActionAdd)
                {
                    ImportActionInfo importAction = new ImportActionInfo() { Distribution = fileInfo.Distribution, SourcePath = path, DestinationPath = fileInfo.DestinationPath };
                    actionList.Add(importAction);
                }
                else
                {
                    DeleteActionInfo importAction = new DeleteActionInfo() { Path = fileInfo.DestinationPath };
                    importAction.Distribution = fileInfo.Distribution;
                    actionList.Add(importAction);
                }
            }

            // A name starting with "lib" (any case) that contains a dot loses only its extension,
            // so "libfoo.a" becomes "libfoo"; the "lib" prefix is kept. Names without "lib" keep
            // their extension.
            foreach (string path in UserLibraries.Keys)
            {
                string name = Path.GetFileName(path);
                if (name != null && name.ToLower().StartsWith("lib") && name.Contains(".")) 
                    name = Path.GetFileNameWithoutExtension(name);

                if (this.IsActionAdd)
                {
                    var addLibActionInfo = new AddLibraryActionInfo()
                    {
                        IsCompilerLibrary = false,
                        LibraryName = name,
                    };
                    actionList.Add(addLibActionInfo);
                }
                else
                {
                    var removeLibActionInfo = new RemoveLibraryActionInfo()
                    {
                        LibraryName = name,
                    };
                    actionList.Add(removeLibActionInfo);
                }
            }

            //Add the folders of the user libraries as library paths
            foreach (string path in UserLibraries.Keys)
            {
                ImportFileInfo info = this.UserLibraries[path];
                // The destination folder is made relative to the parent directory, e.g.
                // "src\lib\libfoo.a" gives "../src\lib" and then "../src/lib" after the slash
                // swap. A destination with no folder part yields just "../".
                string libraryPath = "../" + Path.GetDirectoryName(info.DestinationPath);
                libraryPath = libraryPath.Replace('\\', '/');
                if (this.IsActionAdd)
                {
                    AddLibraryPathActionInfo addLibPath = new AddLibraryPathActionInfo { LibraryFolderPath = libraryPath ,Distribution = info.Distribution } ;
                    actionList.Add(addLibPath);
                }
                else
                {
                    RemoveLibraryPathActionInfo removeLibPath = new RemoveLibraryPathActionInfo { LibraryFolderPath = libraryPath ,Distribution = info.Distribution  };
                    actionList.Add(removeLibPath);

                }

            }

            // Compiler libraries are plain names, not map keys. Only names starting with "lib" go
            // through GetFileNameWithoutExtension, which also drops any directory part: "libm.a"
            // becomes "libm", while "m" stays "m".
            foreach (string lib in CompilerLibraries)
            {
                string libname = lib;
                if (libname != null && libname.ToLower().StartsWith("lib"))
                    libname = Path.GetFileNameWithoutExtension(lib);

                if (this.IsActionAdd)
                {
                    var addCompLib = new AddLibraryActionInfo()
                    {
                        IsCompilerLibrary = true,
                        LibraryName = libname,
                    };
                    actionList.Add(addCompLib);
                }
                else
                {
                    var removeCompLib = new RemoveLibraryActionInfo()
                    {
                        LibraryName = libname,
                    };
                    actionList.Add(removeCompLib);
                }
            }

            // Distributed files, build headers, C sources and build assemblies share one pattern:
            // import or delete the file, then record its source directory for the ASF XML actions
            // when links are allowed.
            foreach (string path in DistributeFiles.Keys)
            {
                ImportFileInfo info = this.DistributeFiles[path];
                if (this.IsActionAdd)
                {
                    // asf.h is skipped on add because it is produced later from the generator's
                    // template; on remove it is still deleted like any other file.
                    if (Path.GetFileName(path).ToLower() == "asf.h" || Path.GetFileName(info.DestinationPath).ToLower() == "asf.h")
                        continue;
                    ImportActionInfo importAction = new ImportActionInfo() { Distribution = info.Distribution, SourcePath = path, DestinationPath = info.DestinationPath };
                    // Project files are appended in order; other files go to the front of the
                    // list.
                    if (info.IsProjectFile)
                        actionList.Add(importAction);
                    else
                        actionList.Insert(0, importAction);
                }
                else
                {
                    DeleteActionInfo importAction = new DeleteActionInfo() { Path = info.DestinationPath };
                    importAction.Distribution = info.Distribution;
                    actionList.Add(importAction);
                }
                // The directory is recorded in both modes, since the check below depends only on
                // addProductRootForAllFolders and not on IsActionAdd.
                string directoryPath = Path.GetDirectoryName(path);
                if (addProductRootForAllFolders)
                {
                    if (!string.IsNullOrEmpty(directoryPath) && !pathToDistributionMap.ContainsKey(directoryPath))
                        pathToDistributionMap.Add(directoryPath, info.Distribution);
                }
            }

            foreach (string path in this.BuildHeaders.Keys)
            {
                ImportFileInfo info = BuildHeaders[path];
                if (this.IsActionAdd)
                {
                    // Same asf.h exclusion as for distributed files, checked against both the
                    // source name and the destination name.
                    if (Path.GetFileName(path).ToLower() == "asf.h" || Path.GetFileName(info.DestinationPath).ToLower() == "asf.h")
                        continue;
                    ImportActionInfo importAction = new ImportActionInfo() { Distribution = info.Distribution };
                    importAction.SourcePath = path;
                    importAction.DestinationPath = info.DestinationPath;
                    if (info.IsProjectFile)
                        actionList.Add(importAction);
                    else
                        actionList.Insert(0, importAction);
                }
                else
                {
                    DeleteActionInfo importAction = new DeleteActionInfo() { Path = info.DestinationPath };
                    importAction.Distribution = info.Distribution;
                    actionList.Add(importAction);
                }
                string directoryPath = Path.GetDirectoryName(path);
                if (addProductRootForAllFolders)
                {
                    if (!string.IsNullOrEmpty(directoryPath) && !pathToDistributionMap.ContainsKey(directoryPath))
                        pathToDistributionMap.Add(directoryPath, info.Distribution);
                }

            }
            // Include path actions carry this single distribution chosen by extension id and ASF
            // version, not the distribution of any individual file.
            AsfDistribution selectedVersion = AsfDistributionManager.Instance.GetVersion(ProjectTemplateData.ExtensionId, ProjectTemplateData.AsfVersion);

            foreach (string path in this.Include)
            {
                string processedPath = path;
                if (processedPath == "." || processedPath == "..") //The below code is added to avoid the following problems in Project Explorer.
                    //In when "../" is prefixed to "." - can be seen as asf/common/./services/clock. "Show All Files" shows highlighted dot icon in the path.
                    //In when "../" is prefixed to ".." - can be seen as asf/common/../common/services/clock. "Show All Files" shows highlighted dot icon in the path.
                    ;
                else
                    processedPath = "../" + path;
                // For example "common\services\clock" becomes "../common/services/clock", while
                // "." and ".." are left without the "../" prefix.
                processedPath = processedPath.Replace('\\', '/'); //Use forward slashes in the include path

                if (this.IsActionAdd)
                {
                    AddIncludeActionInfo addInclude = new AddIncludeActionInfo() { IncludeFolderPath = processedPath ,Distribution =selectedVersion };
                    actionList.Add(addInclude);
                }
                else
                {
                    RemoveIncludeActionInfo removeInclude = new RemoveIncludeActionInfo() { IncludeFolderPath = processedPath ,Distribution = selectedVersion};
                    actionList.Add(removeInclude);
                }

            }

            foreach (string path in CSource.Keys)
            {
                var info = CSource[path];
                if (this.IsActionAdd)
                {
                    ImportActionInfo importAction = new ImportActionInfo() { Distribution = info.Distribution, SourcePath = path, DestinationPath = info.DestinationPath };
                    // Sources also listed in CompilerFiles are explicitly marked to compile; the
                    // rest keep whatever build action the import gives them.
                    if (CompilerFiles.ContainsKey(path))
                    {
                        importAction.SetBuildAction = true;
                        importAction.BuildAction = Microsoft.VisualStudio.Project.BuildAction.Compile;
                    }
                    if (info.IsProjectFile)
                        actionList.Add(importAction);
                    else
                        actionList.Insert(0, importAction);
                }
                else
                {
                    DeleteActionInfo importAction = new DeleteActionInfo() { Path = info.DestinationPath };
                    importAction.Distribution = info.Distribution;
                    actionList.Add(importAction);
                }
                string directoryPath = Path.GetDirectoryName(path);
                if (addProductRootForAllFolders)
                {
                    if (!string.IsNullOrEmpty(directoryPath) && !pathToDistributionMap.ContainsKey(directoryPath))
                        pathToDistributionMap.Add(directoryPath, info.Distribution);
                }
            }

            foreach (string path in BuildAssemblies.Keys)
            {
                ImportFileInfo info = BuildAssemblies[path];
                if (this.IsActionAdd)
                {
                    ImportActionInfo importAction = new ImportActionInfo() { Distribution = info.Distribution, SourcePath = path, DestinationPath = info.DestinationPath };
                    // Same compile marking as for C sources, applied to assembly files found in
                    // CompilerFiles.
                    if (CompilerFiles.ContainsKey(path))
                    {
                        importAction.SetBuildAction = true;
                        importAction.BuildAction = Microsoft.VisualStudio.Project.BuildAction.Compile;
                    }
                    if (info.IsProjectFile)
                        actionList.Add(importAction);
                    else
                        actionList.Insert(0, importAction);
                }
                else
                {
                    DeleteActionInfo importAction = new DeleteActionInfo() { Path = info.DestinationPath };
                    importAction.Distribution = info.Distribution;
                    actionList.Add(importAction);
                }
                string directoryPath = Path.GetDirectoryName(path);
                if (addProductRootForAllFolders)
                {
                    if (!string.IsNullOrEmpty(directoryPath) && !pathToDistributionMap.ContainsKey(directoryPath))
                        pathToDistributionMap.Add(directoryPath, info.Distribution);
                }

            }

            // Defines are bare symbol names; removal passes the same name it would have added.
            foreach (var define in this.Defines)
            {
                if (this.IsActionAdd)
                {
                    AddDefineSymbolActionInfo addDefine = new AddDefineSymbolActionInfo() { SymbolName = define };
                    actionList.Add(addDefine);
                }
                else
                {
                    RemoveDefineSymbolActionInfo removeDefine = new RemoveDefineSymbolActionInfo() { SymbolName = define };
                    actionList.Add(removeDefine);
                }
            }

            /* Add asf.h content and its include folder*/
            if (IsActionAdd)
            {
                // Removal has no counterpart here. The header and its include folder are emitted
                // only when the generator reports at least one API module file for the
                // prerequisites.
                dynamic apiResult = _projectGenerator.GetPrerequisites(true, true);
                dynamic apiModulesFiles = _projectGenerator.GetApiModulesFiles(apiResult);
                if (apiModulesFiles != null && apiModulesFiles.Count > 0)
                {
                    string asfHeaderContent = _projectGenerator.GenerateAsfHeaderContent(_asfHeaderTemplate);
                    if (!string.IsNullOrEmpty(asfHeaderContent))
                    {
                        AddAsfHeaderActionInfo asfHead = new AddAsfHeaderActionInfo() { AsfHeaderContent = asfHeaderContent };
                        actionList.Add(asfHead);
                    }
                    // The root ASF include folder is added even when the generated header content
                    // was empty, and this action gets no Distribution.
                    AddIncludeActionInfo addAsfHeaderInclude = new AddIncludeActionInfo() { IncludeFolderPath = "../" + ProjectUtilities.GetRootAsfFolder() };
                    actionList.Add(addAsfHeaderInclude);
                }
            }
            // Add build events
            if (IsActionAdd)
            {
                // Build events are always emitted for Release then Debug; on remove, empty build
                // event actions take their place.
                actionList.Add(this.CreateActionInfoForBuildEvent("Release"));
                actionList.Add(this.CreateActionInfoForBuildEvent("Debug"));
            }
            else
            {
                actionList.Add(CreateEmptyActionInfoForBuildEvents("Release"));
                actionList.Add(CreateEmptyActionInfoForBuildEvents("Debug"));
            }

            // The ASF XML actions built from the collected directories are appended last, after
            // the build events.
            foreach (IModuleActionInfo moduleActionInfo in AddASfXmlActions(pathToDistributionMap))
            {
                actionList.Add(moduleActionInfo);
            }
            return actionList;
        }
    }
}
