/*
 * Carries the state shared by an import executor's steps: the progress UI, modified-file models,
 * old and new pack info, wizard page view models and flags. CurrentProject is filled in during the
 * import, for example by AtzipImportActionExecutor after it creates the project, and is read by
 * the base class's import step.
 */
using Acme.Utils;
namespace Teltarex.Acme.Wizard.Pages.ViewModel.ImportActionExecutor
{
  using global::Acme.DataModel.Model;
  using Teltarex.Acme.Utils.ProgressControl;

  public class ImportActionExecutorData
  {
    public ProgressControlManager ProgressControlManager { get; set; }

    /// <summary>
    /// May be null; the base class then treats backing up overwritten files as off.
    /// </summary>
    public ModifiedFileListViewModel ModifiedFileListViewModel { get; set; }

    public ModifiedFileListModel ModifiedFileListModel { get; set; }

    public CmsisPackInfo NewCmsisPackInfo { get; set; }

    public CmsisPackInfo OldCmsisPackInfo { get; set; }

    public CmsisImporterPageViewModel CmsisImporterPageViewModel { get; set; }

    public ProjectInfoViewModel ProjectInfoViewModel { get; set; }

    public bool IsReConfiguring { get; set; }

    public bool BackupCurrentProject { get; set; }

    /// <summary>
    /// The user given backup solution name
    /// </summary>
    public string BackupProjectName { get; set; }

    public IAcmeProject CurrentProject { get; set; }
  }
}
