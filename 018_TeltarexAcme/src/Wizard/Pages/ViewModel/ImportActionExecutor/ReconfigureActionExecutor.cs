namespace Teltarex.Acme.Wizard.Pages.ViewModel.ImportActionExecutor
{
  using Teltarex.Acme.ProjectConfig;

  /// <summary>
  /// Re-configures an existing project: a snapshot first when the user asked for one, the .atzip kept
  /// in the project afterwards.
  /// </summary>
  public class ReconfigureActionExecutor : ActionExecutorBase
  {
    public ReconfigureActionExecutor(ImportActionExecutorData importActionExecutorData)
      : base(importActionExecutorData)
    {
    }

    public override void ExecutePreImportActions()
    {
      this.ImportActionExecutorData.ProgressControlManager.SetStatusMessage("Updating the project");
      this.ImportActionExecutorData.ProgressControlManager.SetProgress(25);
      if (this.ImportActionExecutorData.BackupCurrentProject)
        ProjectVersionController.TakeSnapshotOfCurrentState(this.ImportActionExecutorData.CurrentProject, this.ImportActionExecutorData.BackupProjectName);
    }

    public override void ExecutePostImportActions()
    {
      this.CopyAtzipToProjectDir();
      this.ImportActionExecutorData.ProgressControlManager.CloseModalProgressDialog();
    }
  }
}
