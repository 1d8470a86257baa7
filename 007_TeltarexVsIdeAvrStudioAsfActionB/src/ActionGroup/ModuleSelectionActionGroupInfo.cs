/*
 * Turns one module selection into an ordered list of project actions, covering import, delete,
 * include-path, define, library and toolchain-setting actions. The constructor captures the
 * module, its distribution, the add-or-remove choice and a configuration value. LoadActions then
 * fills Actions in one pass, choosing mirrored or flattened paths from the distribution's folder
 * settings. For custom distributions it also gathers source folders in two private lists.
 * AddASfXmlActions and AddIncludeActionsForConfigHeaders turn those lists into asf.xml and include
 * actions appended at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
using System.Text.RegularExpressions;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup
{
    /// <summary>
    /// Holds the actions for one module and one direction, add or remove; callers read Actions
    /// after calling LoadActions.
    /// </summary>
    public class ModuleSelectionActionGroupInfo
    {
        /// <summary>
        /// Source folders collected during LoadActions, only for custom distributions;
        /// AddASfXmlActions checks each distinct one for an asf.xml. Nothing clears these lists or
        /// Actions, so a second LoadActions call appends a second full set.
        /// </summary>
        private readonly IList<string> _asfXmlPaths = new List<string>();
        /// <summary>
        /// Folders of config headers and module configs, collected only for custom distributions;
        /// each distinct one becomes an include-path action.
        /// </summary>
        private readonly IList<string> _configHeadersPath = new List<string>();

        /// <summary>
        /// The module must be non-null, since its AsfDistribution is read here; the actions
        /// themselves are built later, by LoadActions.
        /// </summary>
        public ModuleSelectionActionGroupInfo(Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule.Module module, ModuleSelectionActionType actionType, string configValue)
        {
            Actions = new List<IModuleActionInfo>();
            ModuleConfigRequiredHeadersToBeSkipped = new List<string>();
            Module = module;
            ActionType = actionType;
            ConfigValue = configValue;
            Distribution = module.AsfDistribution;
            // DisplayName is a copy of the caption taken at construction and can later be changed
            // without touching the module.
            DisplayName = Name;
        }

        /// <summary>
        /// Licence files matter only when adding; a remove selection, or a module with none, gives
        /// a fresh empty list.
        /// </summary>
        public List<string> LicenceFiles
        {
            get
            {
                if (ActionType == ModuleSelectionActionType.Add && Module.LicenseFiles.Count > 0)
                {
                    return Module.LicenseFiles;
                }

                return new List<string>();
            }
        }

        public string Name
        {
            get
            {
                return Module.Caption;
            }
        }

        public List<string> ModuleConfigRequiredHeadersToBeSkipped { get; set; }
        
        /// <summary>
        /// moduleConfigRequiredHeaderFiles lists bare header names that must go to the config
        /// folder; it is matched case-insensitively against each build header's file name. Actions
        /// are appended in a fixed order: files first, then include paths, defines, libraries and
        /// toolchain settings, and finally asf.xml and config-folder includes.
        /// </summary>
        public void LoadActions(bool bComputeToolchainPropertySetterActions, List<string> moduleConfigRequiredHeaderFiles)
        {
            // Assigned before any of the module's file lists is read below.
            Module.CurrentConfiguration =  ConfigValue;
            // Set only by assembly sources and build headers, not by C sources; when the
            // distribution flattens folders it triggers the single "..\SrcDir" include added after
            // the library steps.
            var bAnyModuleConfigRequiredHeaderDepdendantFile = false;
            // Gates every addition to the two private path lists, so for a non-custom distribution
            // the two helper calls at the end add nothing.
            var bUsesCustomDistribution = Distribution.IsCustomDistribution();
            // The config headers are read before the headers: their first read takes them out of
            // the module's headers, so that each is imported or deleted once.
            var moduleConfigs = Module.ModuleConfigs;

            if (ActionType == ModuleSelectionActionType.Add)
            {
                // Destination mirrors the module path or flattens it. With SrcDir "src" and file
                // "common/utils/x.c" it is "src\common/utils/x.c" when following folder structure,
                // otherwise "src\x.c".
                foreach (var file in Module.CSource)
                {
                    var action = new ImportActionInfo
                    {
                        Distribution = Distribution,
                        SourcePath = file,
                        SetBuildAction = true,
                        BuildAction = Microsoft.VisualStudio.Project.BuildAction.Compile,
                        DestinationPath = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file))
                    };
                    Actions.Add(action);

                    if (bUsesCustomDistribution)
                    {
                        _asfXmlPaths.Add(Path.GetDirectoryName(file));
                    }
                }

                // Assembly files are imported like C files with a Compile build action, but unlike
                // them they also mark that the src include path is needed.
                foreach (var file in Module.AsmSource)
                {
                    var action = new ImportActionInfo
                    {
                        Distribution = Distribution,
                        SourcePath = file,
                        SetBuildAction = true,
                        BuildAction = Microsoft.VisualStudio.Project.BuildAction.Compile,
                        DestinationPath = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file))
                    };
                    Actions.Add(action);
                    bAnyModuleConfigRequiredHeaderDepdendantFile = true;

                    if (bUsesCustomDistribution)
                    {
                        _asfXmlPaths.Add(Path.GetDirectoryName(file));
                    }
                }

                // Distributed files get no build action set, only a copy to the same mirrored or
                // flattened destination.
                foreach (var file in Module.DistributeFiles)
                {
                    var action = new ImportActionInfo
                    {
                        Distribution = Distribution,
                        SourcePath = file,
                        DestinationPath = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file))
                    };
                    Actions.Add(action);

                    if (bUsesCustomDistribution)
                    {
                        _asfXmlPaths.Add(Path.GetDirectoryName(file));
                    }
                }

                // User files always land at their bare file name, outside SrcDir and regardless of
                // FollowFolderStructure, e.g. "a/b/readme.txt" becomes "readme.txt".
                foreach (var file in Module.DistributeUserFiles)
                {
                    var action = new ImportActionInfo
                    {
                        Distribution = Distribution,
                        SourcePath = file,
                        DestinationPath = Path.GetFileName(file)
                    };
                    Actions.Add(action);

                    if (bUsesCustomDistribution)
                    {
                        _asfXmlPaths.Add(Path.GetDirectoryName(file));
                    }
                }

                foreach (var file in Module.BuildLinkerScript)
                {
                    var action = new ImportActionInfo
                    {
                        Distribution = Distribution,
                        SourcePath = file,
                        DestinationPath = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file))
                    };
                    Actions.Add(action);

                    if (bUsesCustomDistribution)
                    {
                        _asfXmlPaths.Add(Path.GetDirectoryName(file));
                    }
                }

                // Becomes true when any header is routed to ConfigDir or any module config is
                // imported, and then causes exactly one "..\ConfigDir" include action.
                bool bConfigHeaderFound = false;
                foreach (var file in Module.BuildHeaders)
                {
                    var action = new ImportActionInfo
                    {
                        Distribution = Distribution,
                        SourcePath = file,
                    };
                    var currentFile = Path.GetFileName(file);
                    // A header counts as config-dependent if its name is in the caller's list,
                    // ignoring case ("Conf_Foo.h" matches "conf_foo.h"), or if IsConfigHeader
                    // accepts it.
                    bool bIsConfigHeaderDependant = moduleConfigRequiredHeaderFiles.Any(moduleConfigRequiredHeaderFile => string.Compare(currentFile, moduleConfigRequiredHeaderFile, true) == 0) || IsConfigHeader(file);
                    if (bIsConfigHeaderDependant)
                    {
                        // Config-dependent headers are always flattened into ConfigDir, so two
                        // with the same file name from different folders share one destination.
                        action.DestinationPath = Path.Combine(Distribution.ConfigDir, Path.GetFileName(file));
                        bConfigHeaderFound = true;
                    }
                    else
                    {
                        action.DestinationPath = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file));
                    }
                    Actions.Add(action);
                    bAnyModuleConfigRequiredHeaderDepdendantFile = true;

                    if (bUsesCustomDistribution)
                    {
                        _asfXmlPaths.Add(Path.GetDirectoryName(file));
                        if (bIsConfigHeaderDependant)
                        {
                            _configHeadersPath.Add(Path.GetDirectoryName(file));
                        }
                    }
                }

                // Skipped names are compared by bare file name with case-sensitive list equality,
                // so the caller must supply names in the same case as the module gives them.
                foreach (var file in moduleConfigs)
                {
                    var fileName = Path.GetFileName(file);

                    //skip adding config header if it is already skipped once. This prevents duplicate entry in .cproj file
                    if(!ModuleConfigRequiredHeadersToBeSkipped.Contains(fileName))
                    {
                        var action = new ImportActionInfo
                        {
                            Distribution = Distribution,
                            SourcePath = file,
                            DestinationPath = Path.Combine(Distribution.ConfigDir, Path.GetFileName(file))
                        };
                        Actions.Add(action);
                        bConfigHeaderFound = true;

                        if (bUsesCustomDistribution)
                        {
                            _configHeadersPath.Add(Path.GetDirectoryName(file));
                            _asfXmlPaths.Add(Path.GetDirectoryName(file));
                        }
                    }
                }

                if (bConfigHeaderFound)
                {
                    var addConfigIncludeAction = new AddIncludeActionInfo();
                    addConfigIncludeAction.Distribution = Distribution;
                    // With ConfigDir "config" this gives "..\config" before it is passed through
                    // Sugars.GetConventionalFilePath.
                    addConfigIncludeAction.IncludeFolderPath = @"..\" + Distribution.ConfigDir;
                    addConfigIncludeAction.IncludeFolderPath = Sugars.GetConventionalFilePath(addConfigIncludeAction.IncludeFolderPath);
                    Actions.Add(addConfigIncludeAction);
                }

                // Only mirrored layouts need one include per module include folder; flattened
                // layouts rely on the single src include added later.
                if (Distribution.FollowFolderStructure)
                {
                    foreach (var includeFolderPath in Module.Include)
                    {
                        var addIncludeAction = new AddIncludeActionInfo();
                        addIncludeAction.Distribution = Distribution;
                        // With SrcDir "src" and include folder "common/services" this gives
                        // "..\src\common/services" before conversion.
                        addIncludeAction.IncludeFolderPath = @"..\" + Path.Combine(Distribution.SrcDir, includeFolderPath);
                        addIncludeAction.IncludeFolderPath = Sugars.GetConventionalFilePath(addIncludeAction.IncludeFolderPath);
                        Actions.Add(addIncludeAction);
                    }
                }

                // Each define yields a compiler symbol action here and an assembler flag action in
                // the next loop; because they are separate loops, all symbol actions come before
                // all flag actions.
                foreach (var symbol in Module.Defines)
                {
                    var addSymbolAction = new AddDefineSymbolActionInfo();
                    addSymbolAction.SymbolName = symbol;
                    Actions.Add(addSymbolAction);
                }

                foreach (var symbol in Module.Defines)
                {
                    var addSymbolAction = new AddAssemblerFlagActionInfo();
                    addSymbolAction.SymbolName = symbol;
                    Actions.Add(addSymbolAction);
                }

                // Each user library gets three actions over three loops: a file import here, a
                // linker library entry, and a library search path.
                foreach (var file in Module.UserLibraries)
                {
                    var action = new ImportActionInfo
                    {
                        Distribution = Distribution,
                        SourcePath = file,
                        DestinationPath = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file))
                    };
                    Actions.Add(action);
                }

                foreach (var file in Module.UserLibraries)
                {
                    var addLibraryAction = new AddLibraryActionInfo();
                    addLibraryAction.IsCompilerLibrary = false;
                    addLibraryAction.LibraryName = Path.GetFileName(file);
                    var file_name = addLibraryAction.LibraryName;
                    // A name starting with "lib" in any case and containing a dot loses its
                    // extension. For example "libfoo.a" becomes "libfoo", while "mylib.a" stays as
                    // is.
                    if (file_name != null && (file_name.ToLower().StartsWith("lib") && file_name.Contains(".")))
                    {
                        addLibraryAction.LibraryName = Path.GetFileNameWithoutExtension(file_name);
                    }
                    Actions.Add(addLibraryAction);
                }

                foreach (var file in Module.UserLibraries)
                {
                    var addLibraryPathAction = new AddLibraryPathActionInfo();
                    // Mirrored layouts point at the library's own folder under SrcDir; flattened
                    // layouts use Path.Combine with an empty string, which yields "..\SrcDir". One
                    // action is added per library, so libraries sharing a folder add the same path
                    // more than once.
                    addLibraryPathAction.LibraryFolderPath = @"..\" + Path.Combine((Distribution.SrcDir), Distribution.FollowFolderStructure ? Path.GetDirectoryName(file) : string.Empty);
                    addLibraryPathAction.LibraryFolderPath = Sugars.GetConventionalFilePath(addLibraryPathAction.LibraryFolderPath);
                    addLibraryPathAction.Distribution = Distribution;
                    Actions.Add(addLibraryPathAction);
                }

                // Compiler libraries are only named for linking, with IsCompilerLibrary true;
                // there is no file to import and no search path.
                foreach (var lib in Module.CompilerLibraries)
                {
                    var addLibraryAction = new AddLibraryActionInfo();
                    addLibraryAction.IsCompilerLibrary = true;
                    addLibraryAction.LibraryName = lib;
                    Actions.Add(addLibraryAction);
                }

                //Custom source folder follows different folder structure compared to normal structure
                //If custom source folder is selected as "src", then we need not add include path to "..\\src" for any file. only "..\\" include path is to be added
                if (bAnyModuleConfigRequiredHeaderDepdendantFile && !Distribution.FollowFolderStructure)
                {
                    var addIncludeAction = new AddIncludeActionInfo();
                    addIncludeAction.Distribution = Distribution;
                    addIncludeAction.IncludeFolderPath = @"..\" + Distribution.SrcDir;
                    addIncludeAction.IncludeFolderPath = Sugars.GetConventionalFilePath(addIncludeAction.IncludeFolderPath);
                    Actions.Add(addIncludeAction);
                }

                // Toolchain property actions are built only when adding and only when the caller
                // asks for them.
                if (bComputeToolchainPropertySetterActions)
                {
                    LoadToolChainPropertySetterActions();
                }
            }
            else if (ActionType == ModuleSelectionActionType.Remove)
            {
                // Each delete path is built exactly like the matching import destination, so
                // removal targets the same files the add branch placed.
                foreach (var file in Module.CSource)
                {
                    var action = new DeleteActionInfo
                    {
                        Distribution = Distribution,
                        Path = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file))
                    };
                    Actions.Add(action);

                    if (bUsesCustomDistribution)
                    {
                        _asfXmlPaths.Add(Path.GetDirectoryName(file));
                    }
                }

                foreach (var file in Module.AsmSource)
                {
                    var action = new DeleteActionInfo
                    {
                        Distribution = Distribution,
                        Path = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file))
                    };
                    Actions.Add(action);

                    if (bUsesCustomDistribution)
                    {
                        _asfXmlPaths.Add(Path.GetDirectoryName(file));
                    }
                }

                foreach (var file in Module.DistributeFiles)
                {
                    var action = new DeleteActionInfo
                    {
                        Distribution = Distribution,
                        Path = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file))
                    };
                    Actions.Add(action);

                    if (bUsesCustomDistribution)
                    {
                        _asfXmlPaths.Add(Path.GetDirectoryName(file));
                    }
                }

                // Mirrors the add branch: user files are deleted by bare file name, outside
                // SrcDir.
                foreach (var file in Module.DistributeUserFiles)
                {
                    var action = new DeleteActionInfo
                    {
                        Distribution = Distribution,
                        Path = Path.GetFileName(file)
                    };
                    Actions.Add(action);

                    if (bUsesCustomDistribution)
                    {
                        _asfXmlPaths.Add(Path.GetDirectoryName(file));
                    }
                }

                // Linker scripts are deleted, but unlike other file kinds their folders are not
                // recorded for asf.xml handling.
                foreach (var file in Module.BuildLinkerScript)
                {
                    var action = new DeleteActionInfo
                    {
                        Distribution=Distribution,
                        Path = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file))
                    };
                    Actions.Add(action);
                }

                foreach (var file in Module.BuildHeaders)
                {
                    var action = new DeleteActionInfo();
                    var currentFile = Path.GetFileName(file);
                    // The same classification as in the add branch, so a header is deleted from
                    // ConfigDir only if it was imported there.
                    bool bIsConfigHeaderDependant = moduleConfigRequiredHeaderFiles.Any(moduleConfigRequiredHeaderFile => string.Compare(currentFile, moduleConfigRequiredHeaderFile, true) == 0) || IsConfigHeader(file);
                    if (bIsConfigHeaderDependant)
                    {
                        action.Path = Path.Combine(Distribution.ConfigDir, Path.GetFileName(file));
                    }
                    else
                    {
                        action.Path = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file));
                    }

                    action.Distribution = Distribution;
                    Actions.Add(action);

                    if(bUsesCustomDistribution)
                    {
                        _asfXmlPaths.Add(Path.GetDirectoryName(file));
                        if(bIsConfigHeaderDependant)
                        {
                            _configHeadersPath.Add(Path.GetDirectoryName(file));
                        }
                    }
                }

                foreach (var file in moduleConfigs)
                {
                    var fileName = Path.GetFileName(file);
                    //dont decrement if already decremented once. It may be shared by other selected module
                    if(!ModuleConfigRequiredHeadersToBeSkipped.Contains(fileName))
                    {
                        var action = new DeleteActionInfo();
                        action.Path = Path.Combine(Distribution.ConfigDir, Path.GetFileName(file));
                        action.Distribution = Distribution;
                        Actions.Add(action);

                        if(bUsesCustomDistribution)
                        {
                            _configHeadersPath.Add(Path.GetDirectoryName(file));
                            _asfXmlPaths.Add(Path.GetDirectoryName(file));
                        }
                    }
                }

                // The add branch includes "..\SrcDir" only when an assembly file or build header
                // exists, but removal in a flattened layout always removes that include.
                if (Distribution.FollowFolderStructure)
                {
                    foreach (var includeFolderPath in Module.Include)
                    {
                        var removeIncludeAction = new RemoveIncludeActionInfo();
                        removeIncludeAction.Distribution = Distribution;
                        // Inside this branch FollowFolderStructure is true, so the path is built
                        // from includeFolderPath exactly as in the add case.
                        removeIncludeAction.IncludeFolderPath = @"..\" + Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? includeFolderPath : Path.GetFileName(includeFolderPath));
                        removeIncludeAction.IncludeFolderPath = Sugars.GetConventionalFilePath(removeIncludeAction.IncludeFolderPath);
                        Actions.Add(removeIncludeAction);
                    }
                }
                else
                {
                    var removeIncludeAction = new RemoveIncludeActionInfo();
                    removeIncludeAction.Distribution = Distribution;
                    removeIncludeAction.IncludeFolderPath = @"..\" + Distribution.SrcDir;
                    removeIncludeAction.IncludeFolderPath = Sugars.GetConventionalFilePath(removeIncludeAction.IncludeFolderPath);
                    Actions.Add(removeIncludeAction);
                }

                // Symbols and assembler flags are removed in two loops, matching the order of the
                // add branch.
                foreach (var symbol in Module.Defines)
                {
                    var removeSymbolAction = new RemoveDefineSymbolActionInfo();
                    removeSymbolAction.SymbolName = symbol;
                    Actions.Add(removeSymbolAction);
                }

                foreach (var symbol in Module.Defines)
                {
                    var removeSymbolAction = new RemoveAssemblerFlagActionInfo();
                    removeSymbolAction.SymbolName = symbol;
                    Actions.Add(removeSymbolAction);
                }

                foreach (var file in Module.UserLibraries)
                {
                    var action = new DeleteActionInfo
                    {
                        Distribution = Distribution,
                        Path = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? file : Path.GetFileName(file))
                    };
                    Actions.Add(action);
                }

                foreach (var file in Module.UserLibraries)
                {
                    var addLibraryAction = new RemoveLibraryActionInfo();
                    // The library name is shortened by the same "lib" rule as when adding, so the
                    // removed entry matches the one that was added.
                    addLibraryAction.LibraryName = Path.GetFileName(file);
                    var file_name = addLibraryAction.LibraryName;
                    if (file_name != null && (file_name.ToLower().StartsWith("lib") && file_name.Contains(".")))
                    {
                        addLibraryAction.LibraryName = Path.GetFileNameWithoutExtension(file_name);
                    }
                    Actions.Add(addLibraryAction);
                }

                foreach (var file in Module.UserLibraries)
                {
                    var removeLibraryPathAction = new RemoveLibraryPathActionInfo();
                    removeLibraryPathAction.LibraryFolderPath = @"..\" + Path.Combine((Distribution.SrcDir), Distribution.FollowFolderStructure ? Path.GetDirectoryName(file) : string.Empty);
                    removeLibraryPathAction.LibraryFolderPath = Sugars.GetConventionalFilePath(removeLibraryPathAction.LibraryFolderPath);
                    removeLibraryPathAction.Distribution = Distribution;
                    Actions.Add(removeLibraryPathAction);
                }

                foreach (var lib in Module.CompilerLibraries)
                {
                    var removeLibraryAction = new RemoveLibraryActionInfo();
                    removeLibraryAction.LibraryName = lib;
                    Actions.Add(removeLibraryAction);
                }
            }

            // Both helpers run after either branch and read the folder lists filled above, so
            // their actions come last in Actions.
            AddASfXmlActions();
            AddIncludeActionsForConfigHeaders();
        }

        /// <summary>
        /// Two names are accepted by an exact, case-sensitive list check. Anything else passes if
        /// the regex finds "conf_" plus letters, digits, "-" or "_" followed by ".h" at the end,
        /// ignoring case. The match is not anchored at the start, so "conf_usb.h" and
        /// "myconf_usb.h" both pass, while "conf.h" does not.
        /// </summary>
        private bool IsConfigHeader(string file)
        {
            var configHeaders = new List<string> { "conf_board.h", "conf_clock.h" };
            var fileName = Path.GetFileName(file);
            if (configHeaders.Contains(fileName))
            {
                return true;
            }
            return !string.IsNullOrEmpty(fileName) && Regex.Match(fileName, @"conf_[a-zA-Z0-9\-_]*\.h$", RegexOptions.IgnoreCase).Success;
        }

        /// <summary>
        /// Each distinct collected folder is checked on disk under Distribution.BasePath; an action
        /// is added only where an asf.xml exists there, for removal as well as for adding.
        /// </summary>
        private void AddASfXmlActions()
        {
            var asfXmlLocations = _asfXmlPaths.Distinct();
            foreach(var asfXmlLocation in asfXmlLocations)
            {
                if (File.Exists(Path.Combine(Distribution.BasePath, asfXmlLocation, "asf.xml")))
                {
                    if (ActionType == ModuleSelectionActionType.Add)
                    {
                        var action = new ImportActionInfo
                                            {
                                                Distribution = Distribution,
                                                SourcePath = Path.Combine(asfXmlLocation, "asf.xml"),
                                                SetBuildAction = false,
                                                BuildAction = Microsoft.VisualStudio.Project.BuildAction.None
                                            };
                        // Mirrored layouts keep the folder under SrcDir; flattened layouts send
                        // every asf.xml to "SrcDir\asf.xml", so several folders target the same
                        // destination.
                        action.DestinationPath = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? action.SourcePath : Path.GetFileName(action.SourcePath));
                        Actions.Add(action);
                    }
                    else if (ActionType == ModuleSelectionActionType.Remove)
                    {
                        // The delete path is built the same way as the import destination above,
                        // so the same asf.xml is removed.
                        var action = new DeleteActionInfo
                                            {
                                                Distribution = Distribution,
                                                Path = Path.Combine(Distribution.SrcDir, Distribution.FollowFolderStructure ? Path.Combine(asfXmlLocation, "asf.xml") : "asf.xml")
                                            };
                        Actions.Add(action);
                    }
                }
            }
        }

        /// <summary>
        /// Each distinct folder that held a config header or module config becomes "..\folder",
        /// added or removed according to ActionType.
        /// </summary>
        private void AddIncludeActionsForConfigHeaders()
        {
            var includePaths = _configHeadersPath.Distinct();
            foreach(var includePath in includePaths)
            {
                if(ActionType == ModuleSelectionActionType.Add)
                {
                    var addConfigIncludeAction = new AddIncludeActionInfo();
                    addConfigIncludeAction.Distribution = Distribution;
                    addConfigIncludeAction.IncludeFolderPath = Sugars.GetConventionalFilePath(@"..\" + includePath);
                    Actions.Add(addConfigIncludeAction);
                }
                else if(ActionType == ModuleSelectionActionType.Remove)
                {
                    var removeIncludeAction = new RemoveIncludeActionInfo();
                    removeIncludeAction.Distribution = Distribution;
                    removeIncludeAction.IncludeFolderPath = Sugars.GetConventionalFilePath(@"..\" + includePath);
                    Actions.Add(removeIncludeAction);
                }
            }
        }

        /// <summary>
        /// Reads one optimisation setting through a dynamic call on the module's PyObject. A null
        /// result adds nothing, and so does any value other than the five mapped ones, which leaves
        /// value empty.
        /// </summary>
        internal void LoadToolChainPropertySetterActions()
        {
            dynamic optLevel = Module.PyObject.get_config("config.compiler.avr32gcc.optimization");
            if (optLevel != null)
            {
                string value = string.Empty;

                // Casting ToString to string makes the switch compare ordinary strings, not
                // dynamic values; matching is exact and case-sensitive, so "High" maps to nothing.
                switch ((string)optLevel.ToString())
                {
                    case "none":
                        value = "None (-O0)";
                        break;
                    case "low":
                        value = "Optimize (-O1)";
                        break;
                    case "medium":
                        value = "Optimize more (-O2)";
                        break;
                    case "high":
                        value = "Optimize most (-O3)";
                        break;
                    case "size":
                        value = "Optimize for size (-Os)";
                        break;
                }

                if (!string.IsNullOrEmpty(value))
                {
                    var setAvrGccOptLevelAction = new PropertySetterActionInfo();
                    // Only one property action is ever produced here, carrying the display text
                    // chosen above, e.g. "high" becomes "Optimize most (-O3)".
                    setAvrGccOptLevelAction.SetProperty("avr32gcc.compiler.optimization.level", value);
                    Actions.Add(setAvrGccOptLevelAction);
                }
            }
        }

        /// <summary>
        /// Module, ConfigValue, ActionType and Distribution are set only in the constructor.
        /// </summary>
        public Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule.Module Module { get; private set; }

        public string ConfigValue { get; private set; }

        public ModuleSelectionActionType ActionType { get; private set; }

        /// <summary>
        /// Filled only by LoadActions, in the order the steps append; it is empty until then.
        /// </summary>
        public IList<IModuleActionInfo> Actions { get; private set; }

        public string DisplayName { get; set; }

        public AsfDistribution Distribution { get; private set; }
    }
}
