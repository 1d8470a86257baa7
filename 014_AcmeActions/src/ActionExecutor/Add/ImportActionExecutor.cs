/*
 * Copies one source file into the project and adds it as a project item. The destination comes
 * from the action info unless the file's attribute is Config or Startup. Those two attributes
 * route the file into the project's config or device-startup folder under its source file name.
 * Any open copy is closed before the file is overwritten.
 */
using Acme.Actions.ActionInfo.Add;
using System;
using EnvDTE;
using System.IO;
using Acme.Utils;
using Acme.DataModel.Model;
using Teltarex.Studio.Services;
using System.Diagnostics.CodeAnalysis;
using System.IO.Ports;

namespace Acme.Actions.ActionExecutor.Add
{
    public class ImportActionExecutor : ComponentActionExecutor
    {

        /// <summary>
        /// A public readonly field; callers can read the action info but cannot replace it.
        /// </summary>
        public readonly ImportActionInfo _ImportActionInfo;
        public ImportActionExecutor(ImportActionInfo importActionInfo)
        {
            _ImportActionInfo = importActionInfo;
        }

        public override void Execute(Object projectObject)
        {
            try
            {
                var project = (Project)projectObject;
                if (project == null)
                {
                    return;
                }

                var sourcepath = _ImportActionInfo.SourcePath;
                // Separators are normalised here because the two folder overrides below may
                // replace this value.
                var destinationPath = _ImportActionInfo.DestinationPath.ReplaceWithAltDirectorySeparator();

                // For example, a Config file with source path x/y/board.h goes to the config
                // folder as board.h, and the DestinationPath is ignored.
                if (_ImportActionInfo.File.Attribute == AcmeFileAttributeEnum.Config)
                {
                    destinationPath = Path.Combine(DteProjectUtils.ProjectConfigFolderName, new FileInfo(_ImportActionInfo.SourcePath).Name).ReplaceWithAltDirectorySeparator();
                }
                if (_ImportActionInfo.File.Attribute == AcmeFileAttributeEnum.Startup)
                {
                    destinationPath = Path.Combine(DteProjectUtils.ProjectDeviceStartupFolderName, new FileInfo(_ImportActionInfo.SourcePath).Name).ReplaceWithAltDirectorySeparator();
                }

                string destinationPathFolder;
                // The out value is the full destination file path used for the close, copy and add
                // below.
                var items = GetProjectItemsObject(project, destinationPath, out destinationPathFolder);

                var sourceFilePath = sourcepath;

                // Closing first keeps an open editor from holding the old content while the file
                // is replaced.
                DteProjectUtils.CloseImportedDocumentIfOpen(project, destinationPathFolder);
                CopyFile(sourceFilePath, destinationPathFolder);

                items.AddFromFile(destinationPathFolder);
                return;
            }
            catch (Exception ex)
            {
                // Only the inner exception of the caught one is passed on; the message keeps the
                // caught text.
                throw new Exception(string.Format("Import file Operation failed {0}", ex.Message), ex.InnerException);
            }
        }
    }
}
