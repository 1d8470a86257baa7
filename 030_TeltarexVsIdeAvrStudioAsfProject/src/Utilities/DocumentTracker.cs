/*
 * Turns Visual Studio running document table notifications into DocumentStatusChanged events for
 * files backed by AvrFileNode. Once Initialize subscribes the singleton, the save and extended
 * attribute-change callbacks map the notification to a DocumentStatus. They look up the document
 * name and hierarchy item from the cookie and raise the event only when the item resolves to an
 * EnvDTE.ProjectItem whose Object is an AvrFileNode. CheckAndRefreshFileNode raises the same event
 * directly for a known node with status None. The remaining RDT callbacks only return S_OK.
 */
using System;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    /// <summary>
    /// Payload of DocumentStatusChanged; the values are fixed in the constructor because the
    /// setters are private.
    /// </summary>
    public class DocumentStatusChangedEventArgs : EventArgs
    {
        public DocumentStatusChangedEventArgs(string documentName, AvrFileNode fileNode, DocumentStatus status)
        {
            this.DocumentName = documentName;
            this.Status = status;
            this.Node = fileNode;
        }

        public AvrFileNode Node { get; private set; }

        public string DocumentName { get; private set; }

        public DocumentStatus Status { get; private set; }
    }

    public class DocumentTracker : IVsRunningDocTableEvents2
    {
        /// <summary>
        /// Null until Initialize obtains the service; GetDocumentInfoFromCookie uses it without a
        /// check because callbacks only arrive after a successful advise.
        /// </summary>
        private IVsRunningDocumentTable rdt;

        /// <summary>
        /// Cookie returned by AdviseRunningDocTableEvents; nothing in this class unadvises, so the
        /// subscription stays in place once made.
        /// </summary>
        private uint rdtAdviseCookie;

        public event EventHandler<DocumentStatusChangedEventArgs> DocumentStatusChanged;

        /// <summary>
        /// Instance of singleton DocumentTracker.
        /// </summary>
        public static DocumentTracker Instance
        {
            get
            {
                return documentTracker ?? (documentTracker = new DocumentTracker());
            }
        }

        private static DocumentTracker documentTracker;

        /// <summary>
        /// Registers to IVsRunningDocTableEvents2 events.
        /// This method must be called once, and before registering to DocumentStatusChanged.
        /// </summary>
        public void Initialize()
        {
            // If the service is unavailable, rdt stays null and no RDT callbacks arrive, leaving
            // CheckAndRefreshFileNode as the only source of events.
            this.rdt = (IVsRunningDocumentTable) Package.GetGlobalService(typeof (SVsRunningDocumentTable));
            if (this.rdt != null)
                this.rdt.AdviseRunningDocTableEvents(this, out this.rdtAdviseCookie);
        }

        public int OnAfterFirstDocumentLock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeLastDocumentUnlock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterSave(uint docCookie)
        {
            // Saved goes through the same cookie lookup, so saving a document that is not an AVR
            // project file raises nothing.
            this.RaiseDocumentStatusChanged(DocumentStatus.Saved, docCookie);
            return VSConstants.S_OK;
        }

        public int OnAfterAttributeChange(uint docCookie, uint grfAttribs)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeDocumentWindowShow(uint docCookie, int fFirstShow, IVsWindowFrame pFrame)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterDocumentWindowHide(uint docCookie, IVsWindowFrame pFrame)
        {
            return VSConstants.S_OK;
        }

        // Raises the status event for the given file node so that listeners can verify the file on disk.
        public void CheckAndRefreshFileNode(AvrFileNode avrFileNode)
        {
            // Uses the node's Url as the document name, whereas RDT-driven events use the name the
            // RDT reports; status None marks this direct request.
            if (this.DocumentStatusChanged != null)
                this.DocumentStatusChanged(this,
                                            new DocumentStatusChangedEventArgs(avrFileNode.Url, avrFileNode,
                                                                                        DocumentStatus.None));
        }

        // This event gives the dirty, not dirty or reloaded status of the document.
        public int OnAfterAttributeChangeEx(
            uint docCookie, uint grfAttribs, IVsHierarchy pHierOld, uint itemidOld, string pszMkDocumentOld,
            IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew)
        {
            var documentStatus = DocumentStatus.None;
            // Attribute bits can be combined, and the checks are ordered so that Dirty beats
            // NotDirty and NotDirty beats Reloaded. For example, flags holding both
            // DocDataIsNotDirty and DocDataReloaded give NotDirty.
            var attribs = (__VSRDTATTRIB) grfAttribs;

            if ((attribs & __VSRDTATTRIB.RDTA_DocDataIsDirty) != 0)
            {
                documentStatus = DocumentStatus.Dirty;
            }
            else if ((attribs & (__VSRDTATTRIB.RDTA_DocDataIsNotDirty)) != 0)
            {
                documentStatus = DocumentStatus.NotDirty;
            }
            else if ((attribs & (__VSRDTATTRIB.RDTA_DocDataReloaded)) != 0)
            {
                documentStatus = DocumentStatus.Reloaded;
            }

            // Raised even when none of the three bits is set, with status None, for example when
            // only other attributes changed.
            this.RaiseDocumentStatusChanged(documentStatus, docCookie);

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Raise the DocumentStatusChanged event.
        /// </summary>
        /// <param name="status">New document status</param>
        /// <param name="docCookie">Document cookie</param>
        private void RaiseDocumentStatusChanged(DocumentStatus status, uint docCookie)
        {
            object projectItemObj;
            var documentname = this.GetDocumentInfoFromCookie(docCookie, out projectItemObj);

            var projectItem = projectItemObj as EnvDTE.ProjectItem;
            // Documents whose hierarchy item does not expose an EnvDTE.ProjectItem are ignored
            // without raising.
            if (projectItem == null) return;

            var avrFileNode = projectItem.Object as AvrFileNode;
            if (avrFileNode == null)
                return;

            if (this.DocumentStatusChanged != null)
                this.DocumentStatusChanged(this,
                                            new DocumentStatusChangedEventArgs(documentname, avrFileNode,
                                                                                        status));
        }

        private string GetDocumentInfoFromCookie(uint docCookie, out object projectItemObj)
        {
            uint flags;
            uint readLocks;
            uint editLocks;
            string name;
            IVsHierarchy hierarchy;
            uint itemId;
            IntPtr docData;

            // Only the name, hierarchy and item id are used; the other outputs exist only because
            // the interface signature requires them.
            this.rdt.GetDocumentInfo(docCookie, out flags, out readLocks, out editLocks, out name, out hierarchy, out itemId, out docData);
            // VSHPROPID_ExtObject yields the automation object for the item; a failing HRESULT
            // becomes an exception thrown back into the RDT callback.
            ErrorHandler.ThrowOnFailure(hierarchy.GetProperty(itemId, (int) __VSHPROPID.VSHPROPID_ExtObject,
                                                              out projectItemObj));
            return name;
        }
    }
}
