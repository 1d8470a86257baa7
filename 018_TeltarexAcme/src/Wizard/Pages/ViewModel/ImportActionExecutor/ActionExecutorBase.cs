/*
 * Runs the shared middle step of a pack import and leaves the steps before and after it to
 * subclasses. ExecuteImportActions reads CurrentProject from the shared ImportActionExecutorData,
 * which a subclass's pre-import step may set, as AtzipImportActionExecutor does, so pre-import
 * actions must run first. The import step builds an AcmePresenter from the old and new pack info
 * and runs TeltarexStartActionExecutor with it. It then writes the project config, deletes the
 * unpacked pack folder, refreshes the project tree and saves. CopyAtzipToProjectDir is a helper
 * for subclasses: it keeps a copy of the pack archive in the project's backup folder and records
 * its relative path as a project property.
 */
namespace Teltarex.Acme.Wizard.Pages.ViewModel.ImportActionExecutor
{
  using Teltarex.Acme.ProjectConfig;
  using Teltarex.Acme.Utils.ProgressControl;
  using global::Acme.DataModel.Model;
  using global::Acme.Utils;
  using EnvDTE;
  using System.IO;

  public abstract class ActionExecutorBase
  {
    public abstract void ExecutePreImportActions();

    public abstract void ExecutePostImportActions();

    public ActionExecutorBase(ImportActionExecutorData importActionExecutorData)
    {
      this.ImportActionExecutorData = importActionExecutorData;
    }

    public ImportActionExecutorData ImportActionExecutorData { get; private set; }

    public void ExecuteImportActions()
    {
      var currentProject = this.ImportActionExecutorData.CurrentProject;
      this.ImportActionExecutorData.ProgressControlManager.SetStatusMessage("Adding files and toolchain options");

      // Hard links are requested only when a modified-file view model exists and its
      // BackupOverwrittenFiles is set; a null view model gives false.
      var isHardLinkToOriginalFileRequired = this.ImportActionExecutorData.ModifiedFileListViewModel != null &&
        this.ImportActionExecutorData.ModifiedFileListViewModel.BackupOverwrittenFiles;

      var acmePresenter = new AcmePresenter(this.ImportActionExecutorData.NewCmsisPackInfo,
        this.ImportActionExecutorData.OldCmsisPackInfo,
        this.ImportActionExecutorData.IsReConfiguring,
        currentProject,
        this.ImportActionExecutorData.ModifiedFileListModel,
        isHardLinkToOriginalFileRequired);

      var teltarexStartActionExecutor = new TeltarexStartActionExecutor(currentProject, acmePresenter, this.ImportActionExecutorData.ProgressControlManager);
      teltarexStartActionExecutor.Execute();

      // The config is built from the new pack info and the project's full path, then written
      // together with the modified file list.
      var acmeProjectConfig = ProjectSettingsManager.ConstructAcmeProjectConfigInstance(this.ImportActionExecutorData.NewCmsisPackInfo, currentProject.Project.FullName);
      ProjectSettingsManager.UpdateAcmeProjectConfig(currentProject, acmeProjectConfig, this.ImportActionExecutorData.ModifiedFileListModel);

      // Delete the unzip directory
      this.DeletePackDir(this.ImportActionExecutorData.CmsisImporterPageViewModel.ParentUnzipLocation);
      this.CollapseItemsInProjectNode(currentProject.Project);
      currentProject.Project.Save("");
    }
    /// <summary>
    ///   Copy the atzip to the project dir
    /// </summary>
    protected void CopyAtzipToProjectDir()
    {
      // Any exception from here through the save is caught and dropped, so a failed copy or
      // property write ends this step without reaching the caller.
      try
      {
        var currentAcmeProject = this.ImportActionExecutorData.CurrentProject;
        var currentProject = currentAcmeProject.Project;
        var backupFolder = Path.Combine(Path.GetDirectoryName(currentAcmeProject.FullName),
          ProjectVersionController.BackupFolderName);
        if (!Directory.Exists(backupFolder))
          Directory.CreateDirectory(backupFolder);
        string atzipFilePath = this.ImportActionExecutorData.NewCmsisPackInfo.CmisPackZipFilePath;
        // If the archive already sits in the backup folder it keeps its name; otherwise a name is
        // made from the next suggestion plus the extension. Trailing backslashes are trimmed on
        // both sides, so "C:\p\Backup\" and "C:\p\Backup" compare equal.
        string atzipFileName = Path.GetDirectoryName(atzipFilePath).TrimEnd('\\')
                                   .Equals(backupFolder.TrimEnd('\\'))
          ? Path.GetFileName(atzipFilePath)
          : $"{ProjectVersionController.GetNextFileNameSuggestion(currentAcmeProject)}{ProjectVersionController.FileExtension}";
        string backUpAtZipPath = Path.Combine(backupFolder, atzipFileName);

        if(currentProject != null)
        {
          // Backup atzip location always relative
          var backupAtzipLocation = Path.Combine($@"{ProjectVersionController.BackupFolderName}",
              atzipFileName);
          DteProjectUtils.SetPropertyValue(currentProject, ProjectPropertyNames.AtzipPathElementName,
          backupAtzipLocation);
        }
        // An existing file of that name is never overwritten, so the same archive is copied only
        // once.
        if (!File.Exists(backUpAtZipPath))
          File.Copy(atzipFilePath, backUpAtZipPath); 

        // Save changes made
        currentAcmeProject.Project.Save("");
      }
      catch { }
    }

    /// <summary>
    /// Delete unziped contents of the pack.
    /// </summary>
    /// <param name="packLocation">unzip location.</param>
    private void DeletePackDir(string packLocation)
    {
      Utilities.DeleteDirectory(packLocation);
    }
    /// <summary>
    /// Collapses all the nodes in project node as newly added 
    /// tree is not shown in fully collapsed state.
    /// </summary>
    /// <param name="project"></param>
    private void CollapseItemsInProjectNode(Project project)
    {
      // project.Object is dynamic, so OnInvalidateItems is bound at run time and throws if the
      // object has no such method.
      dynamic proj = project.Object;
      if (proj != null)
        proj.OnInvalidateItems(proj);
    }
  }
}
