/*
 * Adds a set of non-secure files to a project, choosing the target project folder from each file's
 * type name. Execute wraps the project in AcmeProject and uses its automation object as an
 * IProjectHandle. For each entry, AddFile receives the file path, the folder and the addAsLink
 * flag. Header files go under Config, linker scripts under Device_Startup, and library files at
 * the project root. The project is saved after every entry, and any failure is rethrown with the
 * original message appended.
 */
using System;
using Acme.Actions.ActionInfo.Add;
using Teltarex.Studio.Services;
using EnvDTE;
using Acme.Utils;

namespace Acme.Actions.ActionExecutor.Add
{
    public class ImportNonsecureFilesActionExecutor : ComponentActionExecutor
    {
        private ImportNonsecureFilesActionInfo _actionInfo;

        public ImportNonsecureFilesActionExecutor(ImportNonsecureFilesActionInfo importNonsecureFilesActionInfo)
        {
            this._actionInfo = importNonsecureFilesActionInfo;
        }
        public override void Execute(object project)
        {
            try
            {
                AcmeProject acmeProject = new AcmeProject((Project)project);
                IProjectHandle projectHandle = acmeProject.Project.Object as IProjectHandle;
                foreach (var fileInfo in _actionInfo.nonsecureCmsisFilesPathInfo)
                {
                    // Type names are matched exactly and are case-sensitive. An entry with any
                    // other name adds nothing, but the save below still runs.
                    switch (fileInfo.fileTypeName)
                    {
                        case "HeaderFile":
                            {
                                projectHandle.AddFile(fileInfo.filePath, "Config\\", fileInfo.addAsLink);
                                break;
                            }
                        case "LinkerScriptFile":
                            {
                                projectHandle.AddFile(fileInfo.filePath, @"Device_Startup\", fileInfo.addAsLink);
                                break;
                            }
                        case "LibraryFile":
                            {
                                projectHandle.AddFile(fileInfo.filePath, "", fileInfo.addAsLink);
                                break;
                            }
                    }
                    // Saving inside the loop keeps files added so far on disk if a later AddFile
                    // throws.
                    acmeProject.Project.Save("");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to load import Nonsecure files." + ex.Message);
            }
        }
    }
}
