/*
 * Deletes main.c from a project. Execute looks the file up among the project's items by its name
 * and an item-kind GUID, then calls Delete on the item it finds.
 */
using Acme.Actions.ActionInfo.Remove;
using Acme.Utils;
using EnvDTE;
using System;

namespace Acme.Actions.ActionExecutor.Remove
{
    public class RemoveMainFileActionExecutor : ComponentActionExecutor
    {
        private RemoveMainFileActionInfo removeMainFileActionInfo;

        public RemoveMainFileActionExecutor(RemoveMainFileActionInfo removeMainFileActionInfo)
        {
            this.removeMainFileActionInfo = removeMainFileActionInfo;
        }

        public override void Execute(object projectObject)
        {
            try
            {
                Project project = (Project)projectObject;
                // A null project ends the call quietly rather than raising an error.
                if (project == null)
                    return;
                string sourceFilePath = "main.c";
                ProjectItems projectItems = project.ProjectItems;
                Boolean fileExists = false;
                string cFileItemKind = "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";
                ProjectItem sourceFileItem = DteProjectUtils.GetProjectItem(sourceFilePath, projectItems, cFileItemKind, out fileExists);
                // If the file is missing, the exception names the path that was looked for.
                if (fileExists == false)
                {
                    throw new Exception(string.Format("Failed to remove main file. File is not present. {0}", sourceFilePath));
                }
                sourceFileItem.Delete();
            }
            catch
            {
                // Rethrowing with a bare throw keeps the original exception and stack trace for
                // the caller.
                throw;
            }
        }
    }
}
