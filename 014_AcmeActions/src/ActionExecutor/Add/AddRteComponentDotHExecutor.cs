/*
 * Builds an RTE_Components.h header from an embedded template and adds it to the project's config
 * folder. Execute finds the project items collection for the target path and fills in the template
 * with the project name, the device property and the component's RTE content. It closes any open
 * copy of the file, overwrites it on disk and then adds the file to the project.
 */
using Acme.Actions.ActionInfo.Add;
using Acme.Utils;
using EnvDTE;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Acme.Actions.ActionExecutor.Add
{
    public class AddRteComponentDotHExecutor : ComponentActionExecutor
    {
        private readonly AddRteComponentsDotHInfo _addRteComponentsDotHInfo;
        private Project project;
        private string temporaryFolderPath = string.Empty;

        public AddRteComponentDotHExecutor(AddRteComponentsDotHInfo addRteComponentsDotHInfo)
        {
            _addRteComponentsDotHInfo = addRteComponentsDotHInfo;
        }

        public override void Execute(Object projectObject)
        {
            try
            {
                // A null argument casts to null and returns quietly; any other non-Project object
                // throws InvalidCastException, which is wrapped below.
                project = (Project)projectObject;
                if (project == null)
                {
                    return;
                }
                // The path is relative: the project config folder name combined with the fixed
                // header name.
                var destinationPath = Path.Combine(DteProjectUtils.ProjectConfigFolderName, "RTE_Components.h").ReplaceWithAltDirectorySeparator();
                string destinationPathFolder;

                // The out value is the full file path that is written and added below, despite the
                // "Folder" in its name.
                ProjectItems projectitemObject = GetProjectItemsObject(project, destinationPath, out destinationPathFolder);
                var rteFileContents = GetRteFileContents();
                // Closes the document before it is overwritten, so an open editor does not keep
                // the old text.
                DteProjectUtils.CloseImportedDocumentIfOpen(project, destinationPathFolder);

                File.WriteAllText(destinationPathFolder, rteFileContents);
                projectitemObject.AddFromFile(destinationPathFolder);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Creating RTE_Components.h Failed {0}", ex.Message), ex.InnerException);
            }
        }
        private string GetRteFileContents()
        {
            // These placeholder tokens are replaced in the template text; the device name comes
            // from the project's "avrdevice" property.
            var replaceableValues = new Dictionary<string, string>
                {
                    {"$PROJECT_NAME$", project.Name },
                    {"$PROJECT_DEVICE_NAME$", DteProjectUtils.GetProjectProperty(project, "avrdevice") },
                    {"$RTE_CONTENTS$", _addRteComponentsDotHInfo.RteContentFromComponent }
                };
            // The name of the embedded resource that is loaded from the assembly holding
            // IComponentActionExecutor.
            string templatePath = "Acme.Actions.ActionExecutor.Add.Template.RTE_Components";
            string fileContents = Utilities.GetEmbeddedResource<IComponentActionExecutor>(templatePath).Replace(replaceableValues);
            return fileContents;
        }
    }
}
