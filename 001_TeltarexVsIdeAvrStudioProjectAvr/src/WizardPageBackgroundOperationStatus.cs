using System;

namespace Teltarex.VsIde.AvrStudio.Project.AvrProjectWizards
{
	/// <summary>
	/// Various status that are returned by operation after it has completed without any error.
	/// </summary>
	public enum WizardPageBackgroundOperationStatus
    {
		/// <summary>
		/// Start is 0, so an unassigned status field reads as Start rather than as no status at
		/// all.
		/// </summary>
		Start = 0,
		End,
		/// <summary>
		/// ReportProgress is 2 and End is 1, so the numeric order does not follow the order of a
		/// run; compare statuses by name, never with less-than or greater-than.
		/// </summary>
		ReportProgress
    }

	/// <summary>
	/// EventHandler that deliverate the state changed of a page on the wizard.
	/// For example, a page may change the available operation to navigate
	/// to other page by modifying this.NavigateCode.
	/// </summary>
	/// <param name="sender">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <param name="args">
	/// A <see cref="T"/>
	/// </param>
    public delegate void WizardStateChangedEventHandler<T>(object sender, T args);

	/// <summary>
	/// EventHandler that deliverate the background operating status of this wizard page.
	/// </summary>
	/// <param name="sender">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <param name="args">
	/// A <see cref="WizardPageBackgroundOperationStatusChangedEventArgs"/>
	/// </param>
	public delegate void WizardPageBackgroundOperationStatusChangedEventHandler(object sender, WizardPageBackgroundOperationStatusChangedEventArgs args);
}
