/*
 * Builds, for one component, ordered lists of project actions: one list adds the component's files
 * to a project and the other takes them out. Each list is built the first time its property is
 * read, or again whenever its Load method is called. Building resolves the component, then
 * resolves each file and turns the file's category and attribute into action objects. Header and
 * source files become imports or file removals, include entries add include folders, and libraries
 * expand into several actions. The two Load methods walk the files the same way; they differ in
 * the action types they create and in the file-existence check the add path makes.
 */
using Acme.DataModel.Model;
using Acme.Actions.ActionInfo.Add;
using Acme.Actions.ActionInfo.Remove;
using Acme.Utils;
using AcmeDebugStatus = Acme.Utils.AcmeDebugStatus;
using System.Collections.Generic;
using System.IO;

namespace Acme.Actions
{
    public class ComponentActionGroupInfo
    {
        /// <summary>
        /// Stays null until the first load. If the component fails to resolve, it is left as an
        /// empty list rather than null, so the getter does not try again.
        /// </summary>
        private List<ActionInfo.IComponentActionInfo> _actions;

        /// <summary>
        /// Same lazy rule as the add list: null until loaded, and an empty list after a failed
        /// resolve.
        /// </summary>
        private List<ActionInfo.IComponentActionInfo> _removeActions;

        private readonly AcmeComponent _acmeComponent;

        public List<ActionInfo.IComponentActionInfo> AddActions
        {
            get
            {
                // Only null starts a load. A list that already exists, even an empty one, is
                // returned as it is, so a caller that needs fresh results must call LoadAddActions
                // itself.
                if (_actions == null)
                {
                    LoadAddActions();
                }

                return _actions;
            }
        }

        public List<ActionInfo.IComponentActionInfo> RemoveActions
        {
            get
            {
                if (_removeActions == null)
                {
                    LoadRemoveActions();
                }

                return _removeActions;
            }
        }

        public ComponentActionGroupInfo(AcmeComponent acmeComponent)
        {
            this._acmeComponent = acmeComponent;
        }

        public void LoadAddActions()
        {
            // The list is replaced before anything else, so repeated calls never pile up actions
            // and an early return still leaves an empty list.
            _actions = new List<ActionInfo.IComponentActionInfo>();

            LogInfo();

            // A component that fails to resolve gives no actions at all; its files are read only
            // after this check passes.
            if (!_acmeComponent.ResolveComponent())
            {
                return;
            }

            foreach (AcmeFile file in _acmeComponent.Files)
            {
                // A file that fails to resolve is skipped on its own, and the loop goes on to the
                // next file.
                if (!file.ResolveFile())
                {
                    continue;
                }

                switch (file.Category)
                {
                    case AcmeFileCategoryEnum.Header:
                    case AcmeFileCategoryEnum.Source:
                        // Inside the switch, continue moves on to the next file of the foreach, so
                        // documentation files get no action.
                        if (file.Attribute == AcmeFileAttributeEnum.Doc)
                        {
                            continue;
                        }

                        else if (file.Attribute == AcmeFileAttributeEnum.Config)
                        {
                            // A config file adds an include for the project config folder as well
                            // as its own import. Each config file adds one such include, with no
                            // check for an identical earlier entry, and the include is added even
                            // when the file check below fails.
                            string folderName = DteProjectUtils.ProjectConfigFolderName;
                            string resolvedIncludePath = folderName.ResolveIncludePath();
                            _actions.Add(new IncludeActionInfo() { IncludeFolderPath = resolvedIncludePath });
                        }

                        // Only files found at OriginalFilePath are imported; the remove path makes
                        // no such check.
                        if (!File.Exists(file.OriginalFilePath))
                        {
                            continue;
                        }

                        _actions.Add(new ImportActionInfo() { File = file });

                        break;

                    case AcmeFileCategoryEnum.Include:
                        string fileName = file.Name;
                        // Include entries give their folder through file.Name, which is resolved
                        // the same way as the config folder.
                        string resolvedFileIncludePath = fileName.ResolveIncludePath();
                        _actions.Add(new IncludeActionInfo() { IncludeFolderPath = resolvedFileIncludePath });
                        break;

                    case AcmeFileCategoryEnum.Library:
                        _actions.AddRange(ComputeLibraryActions(file));
                        break;

                    // These categories are imported with no attribute or existence check.
                    // Categories not listed in this switch add nothing.
                    case AcmeFileCategoryEnum.LinkerScript:
                    case AcmeFileCategoryEnum.SourceAsm:
                    case AcmeFileCategoryEnum.DebuggerScript:
                        _actions.Add(new ImportActionInfo() { File = file });
                        break;
                }
            }
        }

        /// <summary>
        /// Follows LoadAddActions step for step, using removal action types. Header and source
        /// files get a removal action whether or not the file exists on disk.
        /// </summary>
        public void LoadRemoveActions()
        {
            _removeActions = new List<ActionInfo.IComponentActionInfo>();
            LogInfo();

            if (!_acmeComponent.ResolveComponent())
            {
                return;
            }

            foreach (AcmeFile file in _acmeComponent.Files)
            {
                if (!file.ResolveFile())
                {
                    continue;
                }

                switch (file.Category)
                {
                    case AcmeFileCategoryEnum.Header:
                    case AcmeFileCategoryEnum.Source:
                        if (file.Attribute == AcmeFileAttributeEnum.Doc)
                        {
                            continue;
                        }

                        else if (file.Attribute == AcmeFileAttributeEnum.Config)
                        {
                            string folderName = DteProjectUtils.ProjectConfigFolderName;
                            string resolvedIncludePath = folderName.ResolveIncludePath();
                            _removeActions.Add(new RemoveIncludeActionInfo() { IncludeFolderPath = resolvedIncludePath });
                        }

                        _removeActions.Add(new RemoveFileActionInfo() { AcmeFile = file });

                        break;

                    case AcmeFileCategoryEnum.Include:
                        string fileName = file.Name;
                        string resolvedFileIncludePath = fileName.ResolveIncludePath();
                        _removeActions.Add(new RemoveIncludeActionInfo() { IncludeFolderPath = resolvedFileIncludePath });
                        break;

                    case AcmeFileCategoryEnum.Library:
                        _removeActions.AddRange(ComputeLibraryRemoveActions(file));
                        break;


                    case AcmeFileCategoryEnum.SourceAsm:
                    case AcmeFileCategoryEnum.LinkerScript:
                    case AcmeFileCategoryEnum.DebuggerScript:
                        _removeActions.Add(new RemoveFileActionInfo() { AcmeFile = file });
                        break;
                }
            }
        }

        /// <summary>
        /// Called at the start of each load, so every rebuild logs one line naming the component.
        /// </summary>
        private void LogInfo()
        {
            AcmeDebugStatus.AcmeStatusInfoLogger.Info($"****Trying to resolve component \"{this._acmeComponent.ToString()}\"****");
        }


        /// <summary>
        /// Returns, in order: an import of the library file, its bare file name, its folder as a
        /// search path, then one include for each Src segment. Example: Name "lib/libm.a" gives
        /// library name "libm.a" and a search path built from "../lib"; a Name with no folder gives
        /// "../".
        /// </summary>
        private List<ActionInfo.IComponentActionInfo> ComputeLibraryActions(AcmeFile acmeComponentFile)
        {
            List<ActionInfo.IComponentActionInfo> actions = new List<ActionInfo.IComponentActionInfo>();

            //Add Import Action
            actions.Add(new ImportActionInfo() { File = acmeComponentFile });

            //Add Library File Action
            actions.Add(new AddLibraryFileActionInfo() { LibraryName = (new FileInfo(acmeComponentFile.Name)).Name });

            //Add Library Search Path Action
            string libSearchPath = @"../" + Path.GetDirectoryName(acmeComponentFile.Name);
            actions.Add(new AddLibraryPathActionInfo() { LibraryFolderPath = libSearchPath.ReplaceWithAltDirectorySeparator() });

            // When Src is null, empty or whitespace, only the first three library actions are
            // returned.
            if(!string.IsNullOrWhiteSpace(acmeComponentFile.Src))
            {
                // Src holds header folders separated by ';'; an empty segment, such as from a
                // trailing ';', gives the project folder "../".
                var headersPath = acmeComponentFile.Src.Split(';');

                foreach(var headerPath in headersPath)
                {
                    // Header folders are imported with the library, so they are included relative
                    // to the project like the library search path.
                    libSearchPath = headerPath.ResolveIncludePath();
                    // libSearchPath is reused for each resolved header folder; the search path
                    // action above has already taken its own value.
                    actions.Add(new IncludeActionInfo() { IncludeFolderPath = libSearchPath });
                }
            }

            return actions;
        }

        /// <summary>
        /// Produces the same steps in the same order as ComputeLibraryActions. A file removal
        /// replaces the import, and the library name, search path and includes use their removal
        /// types. Every path is built exactly as on the add side.
        /// </summary>
        private List<ActionInfo.IComponentActionInfo> ComputeLibraryRemoveActions(AcmeFile acmeComponentFile)
        {
            List<ActionInfo.IComponentActionInfo> actions = new List<ActionInfo.IComponentActionInfo>();

            //Add Remove File Action
            actions.Add(new RemoveFileActionInfo() { AcmeFile = acmeComponentFile });

            //Add Remove Library File Action
            actions.Add(new RemoveLibraryFileActionInfo() { LibraryName = (new FileInfo(acmeComponentFile.Name)).Name });

            //Add Remove Library Search Path Action
            string libSearchPath = @"../" + Path.GetDirectoryName(acmeComponentFile.Name);
            actions.Add(new RemoveLibrarySearchPathActionInfo() { LibrarySearchFolderPath = libSearchPath.ReplaceWithAltDirectorySeparator() });

            if (!string.IsNullOrWhiteSpace(acmeComponentFile.Src))
            {
                // Each segment is resolved just as on the add path, giving one include removal per
                // segment, empty segments included.
                var headersPath = acmeComponentFile.Src.Split(';');

                foreach (var headerPath in headersPath)
                {
                    libSearchPath = headerPath.ResolveIncludePath();
                    actions.Add(new RemoveIncludeActionInfo() { IncludeFolderPath = libSearchPath });
                }
            }

            return actions;
        }
    }
}
