/*
 * Removes non-secure files from a project. Execute wraps the EnvDTE project, gets its
 * IProjectHandle, builds a project-relative name for each listed file from its type, removes the
 * file and saves.
 */
using Acme.Actions.ActionInfo.Remove;
using Acme.Utils;
using Teltarex.Studio.Services;
using EnvDTE;
using System;

namespace Acme.Actions.ActionExecutor.Remove
{
    class RemoveNonsecureFilesActionExecutor : ComponentActionExecutor
    {
        private RemoveNonsecureFilesActionInfo _actionInfo;

        public RemoveNonsecureFilesActionExecutor(RemoveNonsecureFilesActionInfo importNonsecureFilesPathInfo)
        {
            _actionInfo = importNonsecureFilesPathInfo;
        }
        public override void Execute(object project)
        {
            try
            {
                // A direct cast, so any object other than an EnvDTE.Project throws, and the catch
                // below rewraps that exception.
                var projectObj = (EnvDTE.Project)project;
                AcmeProject acmeProject = new AcmeProject(projectObj);
                IProjectHandle projectHandle = acmeProject.Project.Object as IProjectHandle;
                foreach (var nonsecureCMSISHeaderPath in _actionInfo.nonsecureCmsisFilesPathInfo)
                {
                    if (nonsecureCMSISHeaderPath.fileTypeName == "HeaderFile")
                    {
                        // Headers sit under Config, so fileName startup.h gives Config\startup.h.
                        // The second argument is the negation of addAsLink.
                        projectHandle.RemoveFile($@"Config\{nonsecureCMSISHeaderPath.fileName}", !nonsecureCMSISHeaderPath.addAsLink);
                    }
                    else if (nonsecureCMSISHeaderPath.fileTypeName == "LinkerScriptFile")
                    {
                        projectHandle.RemoveFile($@"Device_Startup\{nonsecureCMSISHeaderPath.fileName}", !nonsecureCMSISHeaderPath.addAsLink);
                    }
                    else if (nonsecureCMSISHeaderPath.fileTypeName == "LibraryFile")
                    {
                        // Library files are removed by their bare name, with no folder prefix.
                        projectHandle.RemoveFile(nonsecureCMSISHeaderPath.fileName, !nonsecureCMSISHeaderPath.addAsLink);
                    }
                    // Saves after every entry, including entries whose type matches none of the
                    // three names.
                    acmeProject.Project.Save();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Failed to load import Nonsecure files." + e.Message);
            }
        }      
    }
}
