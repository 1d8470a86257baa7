/*
 * Detects when an opened document is a .atzip pack belonging to the miscellaneous-files group with
 * no project file. It then removes the document from its project item and hands its path to the
 * importer UI. AcmeDocument holds the name and project identifiers copied from the DTE document
 * and answers the two checks, both of which must pass. DocumentOpened builds that model, runs the
 * checks, and starts the import only after a successful removal. RemoveFromProject reports
 * failures through the status service instead of throwing.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;

namespace Teltarex.Acme.DragDropFileManager
{
    using Teltarex.Acme.Utils;
    using global::Acme.DataModel;
    using global::Acme.DataModel.Model;
    using Teltarex.Studio.Services;
    using System.IO;

    public class AcmeDocument : IAcmeDocument
    {
        /// <summary>
        /// May be null; every check then returns false.
        /// </summary>
        private readonly AcmeDocumentModel _acmeDocumentModel;

        public AcmeDocument(AcmeDocumentModel acmeDocumentModel)
        {
            this._acmeDocumentModel = acmeDocumentModel;
        }

        /// <summary>
        /// Check the opened document is MiscFile.
        /// </summary>
        /// <returns>true if Misc; otherwise; false</returns>
        public bool IsMiscItem()
        {
            if (this._acmeDocumentModel != null)
            {
                // Both conditions are needed: the unique name must match "<MiscFiles>" exactly,
                // with case sensitivity, and the project file name must be null or empty.
                if ((this._acmeDocumentModel.ProjectUniqueName == "<MiscFiles>") && string.IsNullOrEmpty(this._acmeDocumentModel.ProjectFileName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check the opened document extension information
        /// </summary>
        /// <returns>true :if valid extension; otherwise; false</returns>
        public bool IsCmsisFileExtension()
        {
            if (this._acmeDocumentModel != null)
            {
                 string documentName = _acmeDocumentModel.DocumentName;
                if (!string.IsNullOrEmpty(documentName))
                {
                    string extension = System.IO.Path.GetExtension(documentName);
                    if (extension != null)
                    {
                        // The comparison ignores case, so "Board.ATZIP" passes; a name with no
                        // extension yields an empty string and fails.
                        if (extension.Equals(".atzip", StringComparison.OrdinalIgnoreCase))
                            return true;
                    }
                }
    
            }

            return false;
        }

        /// <summary>
        /// Check the opened document is valid cmsis file
        /// </summary>
        /// <returns>true if valid project; otherwise false</returns>
        public bool IsValidCmsisFile()
        {
            // Because of &&, a document that is not a miscellaneous item never has its extension
            // checked.
            return this.IsMiscItem() && this.IsCmsisFileExtension();
        }

    }

    public partial class DragDropFileManager
    {
        private readonly List<object> _events = new List<object>();

        public DragDropFileManager(global::EnvDTE.DTE dte)
        {
            this.SubrcribeEvents(dte);
        }

        /// <summary>
        /// Event generated when document is opened from solution explorer
        /// </summary>
        /// <param name="document">The document.</param>
        private void DocumentOpened(Document document)
        {
            try
            {
                // Read from the DTE document before its project item is removed further down.
                var AtzipFilePath = document.FullName;
                var acmeDocumentModel = new AcmeDocumentModel
                {
                    DocumentName = document.Name,
                    ProjectFileName = document.ProjectItem.ContainingProject.FileName,
                    ProjectUniqueName = document.ProjectItem.ContainingProject.UniqueName
                };
                var acmeDocument = new AcmeDocument(acmeDocumentModel);

                // Short-circuit order matters: RemoveFromProject runs only for a valid pack, and
                // the importer starts only if the removal returned true.
                if (acmeDocument.IsValidCmsisFile() && this.RemoveFromProject(document))
                {
                    CmsisPackInfo packInfo = new CmsisPackInfo()
                    {
                        CmisPackZipFilePath = AtzipFilePath
                    };

                    AcmeImporterInvoker.InvokeAcmeImporterHostUi(packInfo);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Remove item from project
        /// </summary>
        /// <param name="document">The document</param>
        /// <returns>true if document is removed from project;otherwise false<see cref="bool"/></returns>
        public bool RemoveFromProject(Document document)
        {
            try
            {
                // A null document, or a document without a project item, returns false without
                // touching the project.
                if (document != null && document.ProjectItem != null)
                {
                    document.ProjectItem.Remove();
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                var statusService = ATServiceProvider.StatusService;
                if (statusService != null)
                {
                    // Reported with severity Error, code 1000 and the exception message; when no
                    // status service is available nothing is reported and only the false result
                    // remains.
                    statusService.ReportStatus(new Status(1000, StatusSeverity.Error, ex.Message));
                }

                return false;
            }
        }
    }
}
