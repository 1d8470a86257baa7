namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorer
{
    using System;
    using System.ComponentModel.Design;
    using System.Runtime.InteropServices;
    using System.Windows;

    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;

    /// <summary>
    /// The tool window's identity GUID. Changing it makes this a different window to the shell.
    /// </summary>
    [Guid("d5cd0969-76e6-48a7-87cd-e8b58491c5c6")]
    public class AsfExplorerToolWindow : ToolWindowPane
    {
        public AsfExplorerToolWindow()
            : base(null)
        {
            this.Caption = Resources.ToolWindowTitle;
            this.BitmapResourceID = 301;
            this.BitmapIndex = 1;
            // Binds the toolbar defined under command ID 0x1009 in the command set.
            this.ToolBar = new CommandID(GuidList.guidAsfExplorerCmdSet, 0x1009);
            this.Content = new AsfExplorerControl();
        }

        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();

            // Dirty hack to make the menuitem active on startup:
            // This adds the global project explorer context to our workspace
            // so that the Refresh menu item in the Asf Explorer toolbar is enabled
            object userContext;
            ((IVsWindowFrame)this.Frame).GetProperty((int)__VSFPROPID.VSFPROPID_UserContext, out userContext);
            // Adding the F1 keyword and marking the context dirty makes the shell re-query status,
            // so Refresh is enabled at startup.
            if (userContext != null && userContext is IVsUserContext)
            {
                ((IVsUserContext)userContext).AddAttribute(VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_LookupF1, "keyword", "Teltarex.VsIde.AvrStudio.Project.ExplorerView");
                ((IVsUserContext)userContext).SetDirty(1);
            }
        }
    }
}
