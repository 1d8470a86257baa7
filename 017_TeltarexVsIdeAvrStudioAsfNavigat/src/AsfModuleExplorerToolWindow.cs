using System;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator
{
	/// <summary>
	/// This class implements the tool window exposed by this package and hosts a user control.
	///
	/// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
	/// usually implemented by the package implementer.
	///
	/// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
	/// implementation of the IVsWindowPane interface.
	/// </summary>
    [Guid("C97467EB-9877-42EE-AF1C-CBB183DC7280")]
	public class AsfModuleExplorerToolWindow : ToolWindowPane
	{
		/// <summary>
		/// The pane hosts the single shared ModuleExplorerControl instance, so every frame shows
		/// the same control state.
		/// </summary>
		public AsfModuleExplorerToolWindow()
			: base(null)
		{
			this.Caption = "ASF Wizard";

			// Bitmap 301 is the tool window icon strip; index 1 picks the icon within it.
			this.BitmapResourceID = 301;
			this.BitmapIndex = 1;
			
			// Set the content of the control.
			// Use the ModuleExplorerControl instance as content
			// of the tool window.
			this.Content = ModuleExplorerControl.Instance;
		}

		/// <summary>
		/// This function is called when the tool window is created.
		/// </summary>
		public override void OnToolWindowCreated()
		{
			base.OnToolWindowCreated();

			object context;
			((IVsWindowFrame)Frame).GetProperty((int)__VSFPROPID.VSFPROPID_UserContext, out context);
			
			// The frame may not provide a user context, so the F1 keyword is only added when one
			// exists.
			if (context != null && context is IVsUserContext)
			{
				IVsUserContext uc = (IVsUserContext)context;
				uc.AddAttribute(VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_LookupF1,
					"keyword", "Teltarex.VsIde.AvrStudio.Project.ModuleExplorerView");
				// Marking the context dirty makes the shell pick up the new help keyword.
				uc.SetDirty(1);
			}
		}
	}
}
