/*
 * Handles an import that creates a new project from a pack archive. Before the import it creates
 * the project and stores it as CurrentProject in the shared data, where the base class's import
 * step reads it. It also updates startup components whose version is not the latest. After the
 * import it copies the archive into the backup folder, adds the solution to the start page's
 * recent list and closes the progress dialog.
 */
namespace Teltarex.Acme.Wizard.Pages.ViewModel.ImportActionExecutor
{
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using global::Acme.Utils;
  using Teltarex.Acme.StartupComponentHandler;
  using Teltarex.Studio.Services;
  using ProjectConfig;

  public class AtzipImportActionExecutor : ActionExecutorBase
  {
    public AtzipImportActionExecutor(ImportActionExecutorData importActionExecutorData)
                                          : base(importActionExecutorData)
    {

    }

    public override void ExecutePreImportActions()
    {
      this.ImportActionExecutorData.ProgressControlManager.SetStatusMessage("Creating Microchip Studio Project");
      this.ImportActionExecutorData.ProgressControlManager.SetProgress(25);
      this.CreateNewProject();
      this.UpdateDefaultComponentsIfRequired();
    }

    public override void ExecutePostImportActions()
    {
      this.CopyAtzipToProjectDir();
      this.AddToMRUList();
      this.ImportActionExecutorData.ProgressControlManager.CloseModalProgressDialog();
    }

    private void CreateNewProject()
    {
      new TeltarexStartProjectCreator(this.ImportActionExecutorData.ProjectInfoViewModel,
                                   this.ImportActionExecutorData.NewCmsisPackInfo).Create();

      // The project is looked up by the name entered in the wizard. The updater below and the base
      // class's ExecuteImportActions both read CurrentProject, so this must run first.
      this.ImportActionExecutorData.CurrentProject = DteProjectUtils.GetProject(this.ImportActionExecutorData.ProjectInfoViewModel.ProjectName);
    }

    private void UpdateDefaultComponentsIfRequired()
    {
      // With no list there is nothing to check, so the method returns.
      if (this.ImportActionExecutorData.CmsisImporterPageViewModel.StartUpComponentActionInfos == null)
        return;

      var validActions = this.ImportActionExecutorData.CmsisImporterPageViewModel.StartUpComponentActionInfos.Where(
                         actionInfo => actionInfo.State == StartupComponentState.ComponentVersionNotLatest);

      // Only actions in state ComponentVersionNotLatest are passed on; if none match, no updater
      // is created.
      if (validActions.Any())
        new StartupComponentUpdater(validActions, this.ImportActionExecutorData.CurrentProject).Update();
    }

    private void AddToMRUList()
    {
      var mruService = ATServiceProvider.StartPageMRUListService;
      // If the service isn't available, the recent list is left unchanged.
      if(mruService != null)
      {
        var viewModel = this.ImportActionExecutorData.ProjectInfoViewModel;
        // Aggregate with Path.Combine joins the parts in order; for example, directory C:\Work and
        // solution Demo give C:\Work\Demo\Demo.atsln.
        mruService.Add(new List<string>
          {
            viewModel.ProjectDirectory,
            viewModel.SolutionName,
            string.Format("{0}.atsln", viewModel.SolutionName)
          }
          .Aggregate(Path.Combine));
      }
      
    }
  }
}
