/*
 * Manages zip snapshots of a project in a backup folder next to the project file. A snapshot
 * merges the files listed in the package description with project files found on disk, writes each
 * configuration's toolchain options to XML, and saves all of it with the config files into a
 * numbered or named zip. Both the name suggestion and an unnamed snapshot get their number from
 * GetNextPossibleNumber, which first deletes the oldest snapshots beyond the configured limit, so
 * even asking for a suggestion can remove files. Errors go to the status service output window;
 * listing and numbering then fall back, while snapshotting rethrows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acme.PackManager;
using Acme.Utils;
using AcmeDebugStatus = Acme.Utils.AcmeDebugStatus;
using TeltarexStudioServices = Teltarex.Studio.Services;

namespace Teltarex.Acme.ProjectConfig
{
  public class ProjectVersionController
  {
    public static string FileNamePattern = "Teltarex_Start_{0}.zip";
    public static string BackupFolderName = ".teltarex-start-backup";
    public static string FileExtension = ".zip";

    /// <summary>
    /// Gives the full path of every .zip in the backup folder. Returns null when the project has no
    /// path, the folder is missing, or an error is logged.
    /// </summary>
    public static IEnumerable<string> GetAvailableSnapShots(IAcmeProject acmeProject)
    {
      try
      {
        var projectFolder = acmeProject?.Project?.FullName;
        if (string.IsNullOrEmpty(projectFolder))
          return null;

        var rootFolder = Path.GetDirectoryName(projectFolder);
        var backupFolder = Path.Combine(rootFolder, BackupFolderName);
        if (!Directory.Exists(backupFolder))
          return null;

        return Directory.GetFiles(backupFolder, "*" + FileExtension);
      }
      catch (Exception e)
      {
        var outputWindow = TeltarexStudioServices.ATServiceProvider.StatusService;
        outputWindow?.WriteOutputWindow(e.ToString());
        return null;
      }
    }

    public static string GetNextFileNameSuggestion(IAcmeProject acmeProject)
    {
      var projectFolder = acmeProject?.Project?.FullName;
      if (string.IsNullOrEmpty(projectFolder))
        return string.Format(FileNamePattern, 1);

      var fileNamePattern = acmeProject.Name + "_{0}" + FileExtension;
      var rootFolder = Path.GetDirectoryName(projectFolder);
      var backupFolder = Path.Combine(rootFolder, BackupFolderName);
      // The number counts every .zip in the folder, but the taken-name check uses this
      // project-named pattern. For project "Blink" and number 3 this gives "Blink_3", with every
      // ".zip" text removed.
      return string.Format(fileNamePattern, GetNextPossibleNumber(backupFolder, fileNamePattern)).Replace(FileExtension, "");
    }

    public static void TakeSnapshotOfCurrentState(IAcmeProject acmeProject, string fileName = "")
    {
      try
      {
        var projectFolder = acmeProject?.Project?.FullName;
        if (string.IsNullOrEmpty(projectFolder))
          return;

        var rootFolder = Path.GetDirectoryName(projectFolder);
        // A description that cannot be read ends the method with no zip and no error.
        var pdsc = PdscSerializer.DeSerialize<PdscFileModel>(acmeProject.GetGpdscFilePath());
        if(pdsc == null)
          return;

        //Using dictionary to avoid duplicate entries
        var filesToAdd = new Dictionary<string, PdscFile>();
        // Merges the file lists of all components by name, so the first entry seen for a name is
        // the one kept.
        pdsc.components?.Component?.ToList().ForEach(x =>
        {
          x.files?.files.ToList().ForEach(y =>
          {
            if(!filesToAdd.ContainsKey(y.name))
              filesToAdd.Add(y.name, y);
          });
        });

        //First get all files from pdsc
        //Get all missing files from disk not listed in pdsc
        AddNewFiles(acmeProject?.Project.ProjectItems, rootFolder, filesToAdd);
        using (var zip = new Ionic.Zip.ZipFile())
        {
          foreach (var file in filesToAdd)
          {
            //Skip document category files: e.g. library ReadMe.txt
            if (string.IsNullOrEmpty(file.Key) || file.Value.category == PdscFileCategory.doc)
              continue;

            var fullPath = Path.Combine(rootFolder, file.Key);
            if (File.Exists(fullPath))
              zip.AddFile(fullPath, Path.GetDirectoryName(file.Key));
          }

          var pdscComponent = pdsc.components?.Component?.FirstOrDefault()?.files;
          // The first component's list is swapped for the merged set, which also holds the files
          // found only on disk.
          if (pdscComponent != null)
            pdscComponent.files = filesToAdd.Values.ToArray();

          //Add .gpdsc and gpdsc_teltarex extensions to zip along with *_atstart.json
          var gpdscFileFullPath = acmeProject.GetGpdscFilePath();
          // Sibling paths come from swapping the file name in the description path, e.g.
          // ".../TeltarexStart.gpdsc" becomes ".../teltarex_start_config.atstart".
          var gpdscTeltarexExtFileFullPath = gpdscFileFullPath.Replace("TeltarexStart.gpdsc", "teltarex_start_config.atstart");
          var envConfPath = gpdscFileFullPath.Replace("TeltarexStart.gpdsc", "TeltarexStart.env_conf");
          if (File.Exists(envConfPath)) {
            // The env_conf file is stored twice: once under .atmelstart and once at the zip root.
            zip.AddFile(envConfPath, ".atmelstart");
            zip.AddFile(envConfPath, "");
          }
          zip.AddFile(gpdscFileFullPath, ".atmelstart");
          zip.AddFile(gpdscTeltarexExtFileFullPath, ".atmelstart");
          zip.AddFile(acmeProject.GetAtStartFilePath(), "");
          // The project file itself goes at the zip root.
          zip.AddFile(projectFolder, "");

          AddToolChainConfigFiles(acmeProject, rootFolder, zip);

          var backupFolder = Path.Combine(rootFolder, BackupFolderName);
          if (!Directory.Exists(backupFolder))
            Directory.CreateDirectory(backupFolder);

          // A given name has ".atzip" removed and ".zip" appended, so "v2.atzip" becomes "v2.zip".
          var atZipFile = string.IsNullOrEmpty(fileName) ? string.Format(FileNamePattern, GetNextPossibleNumber(backupFolder, FileNamePattern)) :
                                                          $"{fileName.Replace(".atzip", "")}{FileExtension}";
          // Saving replaces any zip of the same name in the backup folder.
          zip.Save(Path.Combine(backupFolder, atZipFile));
        }
      }
      catch (Exception e)
      {
        var outputWindow = TeltarexStudioServices.ATServiceProvider.StatusService;
        outputWindow?.WriteOutputWindow(e.ToString());
        // Rethrown after logging so the caller learns the snapshot failed.
        throw;
      }
    }

    /// <summary>
    /// Uses late binding on the project object. For each configuration, e.g. "Debug", it writes
    /// "Debug.xml" into the project folder, where the file stays, and adds it under
    /// Toolchain_Settings in the zip.
    /// </summary>
    static void AddToolChainConfigFiles(IAcmeProject acmeProject, string projectFolder, Ionic.Zip.ZipFile zip)
    {
      dynamic config = acmeProject?.Project?.Object;
      var projectConfigurations = config.ConfigurationManager.ProjectConfigurations;
      foreach(var configuration in projectConfigurations)
      {
        var path = Path.Combine(projectFolder, configuration.ConfigName + ".xml");
        var toolchainOptions = configuration.ConfigurationProperties.ToolchainOptions;
        File.WriteAllText(path, toolchainOptions.ToString());
        zip.AddFile(path, "Toolchain_Settings");
      }
    }

    /// <summary>
    /// Walks the project tree recursively. Items that have children are treated as folders and
    /// searched. A leaf whose file exists is added as a source entry with an empty condition,
    /// unless its relative path is already present.
    /// </summary>
    static void AddNewFiles(EnvDTE.ProjectItems projectItems, string projectFolder, Dictionary<string, PdscFile> filesToAdd)
    {
      foreach (EnvDTE.ProjectItem x in projectItems)
      {
        if (x.ProjectItems != null && x.ProjectItems.Count > 0)
        {
          AddNewFiles(x.ProjectItems, projectFolder, filesToAdd);
          continue;
        }

        // EnvDTE file name indexes start at 1, so this is the item's first file.
        if (!File.Exists(x.FileNames[1]))
          continue;

        // Adding the trailing separator makes the project folder the base directory, so the result
        // is relative (e.g. "src/main.c"). Uri escaping is undone, so spaces stay spaces.
        var file = Uri.UnescapeDataString(new Uri($"{projectFolder}\\").MakeRelativeUri(new Uri(x.FileNames[1])).ToString());
        if (!filesToAdd.ContainsKey(file))
          filesToAdd.Add(file, new PdscFile()
          {
            category = PdscFileCategory.source,
            name = file,
            condition = ""
          });
      }
    }

    static int GetNextPossibleNumber(string backupFolder, string fileNamePattern)
    {
      try
      {
        var snapShotFiles = Directory.GetFiles(backupFolder, "*" + FileExtension, SearchOption.TopDirectoryOnly);
        if (!snapShotFiles.Any())
        {
          return 1;
        }

        // Sorted oldest first by last write time, so pruning removes the oldest snapshots.
        var sortedFiles = snapShotFiles.Select(file => new FileInfo(file)).OrderBy(x=>x.LastWriteTime).ToList();

        //delete extra revisions, if any or if user has decreased number
        var maxRevisionCount = AcmeDebugStatus.AcmeDebugStatusSettings.NumberOfAtzipRevisionsToKeep;
        var currentCount = sortedFiles.Count();
        // Pruning stops one below the limit, leaving room for the new snapshot. With a limit of 5
        // and 6 files, 2 are deleted and 4 remain. A failed delete is ignored, but the file still
        // leaves the list.
        while(currentCount >= maxRevisionCount)
        {
          var file = sortedFiles.First();
          var filePath = file?.FullName;
          try
          {
            File.SetAttributes(filePath, FileAttributes.Normal);
            File.Delete(filePath);
          }
          catch { }
          currentCount--;
          sortedFiles.Remove(file);
        }
        // The count of kept files plus one, moved past any snapshot that already has that number.
        var number = sortedFiles.Count() + 1;
        // With 4 kept files and "Teltarex_Start_5.zip" present, this gives 6.
        while (File.Exists(Path.Combine(backupFolder, string.Format(fileNamePattern, number))))
          number++;
        return number;
      }
      catch (Exception e)
      {
        var outputWindow = TeltarexStudioServices.ATServiceProvider.StatusService;
        outputWindow?.WriteOutputWindow(e.ToString());
        // Any failure, including a missing backup folder, falls back to 1.
        return 1;
      }
    }
  }
}
