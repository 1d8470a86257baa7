namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
  using Teltarex.Studio.Extensibility.Toolchain;
  using Teltarex.Studio.Services;
  using Teltarex.Studio.Utilities.Shell;
  using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
  using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
  using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
  using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
  using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;
  using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
  using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
  using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Properties;
  using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
  using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
  using Teltarex.VsIde.AvrStudio.Project.Management;
  using EnvDTE80;
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Windows;
  using Microsoft.CSharp.RuntimeBinder;
  using IronPython.Runtime;
  using Microsoft.VisualStudio.Project;
  using Microsoft.VisualStudio.Shell.Interop;
  using Microsoft.VisualStudio.Shell;
  using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;

  /// <summary>
  /// The class contains utility functions related to example project generation
  /// </summary>
  public static class ExampleProjectUtils
  {
    /// <summary>
    /// Create a new project using the template file
    /// </summary>
    /// <param name="projectTemplateFileName">Template file name</param>
    /// <param name="projectLanguageName">Project language C/C++</param>
    /// <param name="createProjDirectory">Project creation directory</param>
    /// <param name="projectName">Project name</param>
    /// <param name="solutionName">Solution name</param>
    /// <param name="addToSolution">True if the project should be added in the existing solution</param>
    /// <returns>Returns the name of the solution in which the project is added, if the add to solution property is false then the solution will be the new solution created by the project template</returns>
    public static string CreateNewProject(string projectTemplateFileName, string projectLanguageName, string createProjDirectory, string projectName, string solutionName, bool addToSolution)
    {
      EnvDTE.DTE dte = (EnvDTE.DTE)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(EnvDTE.DTE));
      if (dte == null)
      {
        throw new Exception("Could not get DTE object from DTE global service.");
      }

      Solution2 solution2 = (EnvDTE80.Solution2)dte.Solution;
      string projectTemplatePath = solution2.GetProjectTemplate(projectTemplateFileName, projectLanguageName);

      string projectDirectory;
      string solutionFilePath = string.Empty;
      // The ".atsln" extension is appended here, so solutionName must be given without any
      // extension.
      string solutionFileName = solutionName + ".atsln";

      // When adding to an existing solution, the project goes directly under createProjDirectory.
      // Otherwise a new solution folder named after the solution sits between them, and the .atsln
      // file lives there.
      if (addToSolution)
      {
        projectDirectory = Path.Combine(createProjDirectory, projectName);
      }
      else
      {
        string solutionDirectory = Path.Combine(createProjDirectory, solutionName);
        solutionFilePath = Path.Combine(solutionDirectory, solutionFileName);
        projectDirectory = Path.Combine(solutionDirectory, projectName);
      }

      // The LaunchWizard context array is positional, and the order of its entries must not
      // change. The fifth entry (!addToSolution) selects whether the wizard creates a new solution
      // or joins the open one. The solution file name is passed even when adding, so the array
      // length stays fixed.
      object[] contextParams = { "{0F90E1D0-4999-11D1-B6D1-00A0C90F2744}", projectName, projectDirectory, string.Empty, !addToSolution, solutionFileName, true };
      dte.LaunchWizard(projectTemplatePath, ref contextParams);

      // Once the project is created it will be added to the list of existing projects inside the current solution.
      // If addToSolution is set to true we will get the full path and name of the solution from the 
      // active solution
      if (addToSolution)
      {
        // This is a work around as it is not possible to set the project extensibility object from the project template.
        // The GUID of the extensibility object returned by GetProjectTypeGuid is not the one that is expected.
        dte.Solution.Properties.Item("StartupProject").Value = projectName;

        // Get the solution path of the added project
        solutionFilePath = dte.Solution.FileName;
      }

      // Save the solution items that are updated
      if (Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(IVsSolution)) is IVsSolution solution)
      {
        // Save the entire solution
        solution.SaveSolutionElement((uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty, null, 0);
      }

      // This is empty only if adding to a solution that has no file name yet. In the new-solution
      // case it is the path built above, not one read back from the IDE.
      return solutionFilePath;
    }

    /// <summary>
    /// Delete the item from the example project hierarchy
    /// </summary>
    /// <param name="project">Example project node</param>
    /// <param name="itemName">Item name to be removed</param>
    /// <param name="isFolder">True if the item is a folder</param>
    public static void DeleteProjectItem(EnvDTE.Project project, string itemName, bool isFolder)
    {
      DeleteActionInfo deleteAction = new DeleteActionInfo();
      deleteAction.Path = itemName;
      deleteAction.IsFolder = isFolder;
      deleteAction.ReportErrorIfFileNotFound = false;

      // Clean up the specified items by this action
      try
      {
        // Missing files are ignored, and other failures are logged rather than thrown, so deletion
        // never aborts the caller.
        deleteAction.ActionExecutor.Execute(project);
      }
      catch (Exception ex)
      {
        string logMsg = ex.Message + ex.InnerException;
        // Update the log
        deleteAction.Log = new ModuleActionLogInfo() { Status = LogStatus.ERROR, StatusDescription = logMsg };

        // Log the message
        Logger.LogMessage(MessageCategory.Error, logMsg);
      }
    }

    /// <summary>
    /// Remove the default include path specification for the GCC compiler
    /// </summary>
    /// <param name="toolchainOptions">Toolchain options to modify</param>
    /// <param name="defIncPathKey">Key for which the values are stored in toolchain options</param>
    public static void RemoveDefaultIncludeFolderPaths(ProjectToolchainOptions toolchainOptions, string defIncPathKey)
    {
      // Clearing only happens when the key is present, so other toolchains pass through unchanged.
      // The defIncPathKey parameter is not consulted, and the ARM GCC keys are fixed.
      if (toolchainOptions.CCompiler.OtherProperties.ContainsKey("armgcc.compiler.directories.DefaultIncludePath"))
      {
        toolchainOptions.CCompiler.IncludePaths.Clear();
        // The value is stored as a single-element list because OtherProperties values are lists.
        // FalseString gives the text "False".
        toolchainOptions.CCompiler.OtherProperties["armgcc.compiler.directories.DefaultIncludePath"] = new List<string> { bool.FalseString };
      }

      if (toolchainOptions.PreprocessingAssembler.OtherProperties.ContainsKey("armgcc.preprocessingassembler.general.DefaultIncludePath"))
      {
        toolchainOptions.PreprocessingAssembler.IncludePaths.Clear();
        toolchainOptions.PreprocessingAssembler.OtherProperties["armgcc.preprocessingassembler.general.DefaultIncludePath"] = new List<string> { bool.FalseString };
      }
    }

    /// <summary>
    /// Updater the framework config for the example project.
    /// </summary>
    /// <param name="exampleProjectActionBuilder">Example project action builder</param>
    /// <param name="project">Example project</param>
    public static void UpdateFrameWorkConfig(ExampleProjectActionBuilder exampleProjectActionBuilder, EnvDTE.Project project)
    {
      // Read the current framework config
      ProjectFrameworkConfig frameworkconfig = ProjectFrameworkConfigReader.Read(exampleProjectActionBuilder.FramworkConfig);

      // Update the help file URL.
      frameworkconfig.HelpFileUrl = exampleProjectActionBuilder.ProjectTemplateData.HelpUrl;
      frameworkconfig.HelpFilePath = exampleProjectActionBuilder.ProjectTemplateData.HelpPath;

      // Update the framework config in the project
      ProjectFrameworkConfigWriter.Write(frameworkconfig, project);
    }

    /// <summary>
    /// Updater the framework config for the existing example project.
    /// </summary>
    /// <param name="exampleProjectActionBuilder">Example project action builder</param>
    /// <param name="project">Existing example project</param>
    public static void UpdateExistingFrameWorkConfig(ExampleProjectActionBuilder exampleProjectActionBuilder, EnvDTE.Project project)
    {
      // Read the current framework config
      ProjectFrameworkConfig frameworkconfig = ProjectFrameworkConfigReader.Read(exampleProjectActionBuilder.FramworkConfig);

      // Get the current project framework config
      AvrProjectNode avrProjectNode = project.Object as AvrProjectNode;
      // Projects that are not AvrProjectNode are left untouched and their config is never written.
      if (avrProjectNode == default(AvrProjectNode))
      {
        return;
      }

      AsfProject asfProject = new AsfProject(avrProjectNode);

      // Get the existing framework config for this project
      ProjectFrameworkConfig existingFrameworkConfig = asfProject.GetProjectFrameworkConfig();
      // Add merges the template's entries into the project's config, while remove strips them.
      // Either way the existing config object is what gets written back, so entries from other
      // sources survive.
      if (exampleProjectActionBuilder.IsActionAdd)
      {
        existingFrameworkConfig = AddInFrameworkConfig(exampleProjectActionBuilder, frameworkconfig, existingFrameworkConfig);
      }
      else
      {
        existingFrameworkConfig = RemoveInFrameworkConfig(frameworkconfig, existingFrameworkConfig);
      }

      // Update the framework config in the project
      ProjectFrameworkConfigWriter.Write(existingFrameworkConfig, project);
    }

    /// <summary>
    /// Open the main project file of the Example project
    /// </summary>
    /// <param name="project">The example project</param>
    /// <param name="exampleProjectName">Name of the example project</param>
    public static void OpenMainProjectFile(EnvDTE.Project project, string exampleProjectName)
    {
      bool folderFound = false;
      EnvDTE.ProjectItem asfFolder = ProjectUtilities.GetProjectItem(ProjectUtilities.GetRootAsfFolder(), project.ProjectItems, ProjectCommonFileProperties.PhysicalFolderKind, out folderFound);
      // The main file is looked up only directly inside the root framework folder, named
      // "<exampleProjectName>" plus the C file extension. If it is missing, nothing is opened and
      // no error is raised.
      if (folderFound && asfFolder != default(EnvDTE.ProjectItem))
      {
        // Look for the main file with the example project name
        bool fileFound = false;
        EnvDTE.ProjectItem mainFile = ProjectUtilities.GetProjectItem(exampleProjectName + ProjectCommonFileProperties.CfileExtension, asfFolder.ProjectItems, ProjectCommonFileProperties.PhysicalFileKind, out fileFound);
        if (fileFound && mainFile != default(EnvDTE.ProjectItem))
        {
          // Open the file in Inner window
          EnvDTE.Window window = mainFile.Open(ProjectCommonFileProperties.TextEditor);
          if (window != default(EnvDTE.Window))
          {
            window.Visible = true;
            window.SetFocus();
          }
        }
      }
    }

    /// <summary>
    /// Update the status bar text
    /// </summary>
    /// <param name="statusMessage">Status message to be dispalyed</param>
    public static void UpdateStatusBarText(string statusMessage)
    {
      if (!(Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsStatusbar)) is IVsStatusbar statusBar))
      {
        return;
      }

      statusBar.SetText(statusMessage);
    }

    /// <summary>
    /// Opens Solution Explorer window.
    /// </summary>
    public static void OpenSolutionExplorer()
    {
      try
      {
        EnvDTE.DTE dte = (EnvDTE.DTE)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(EnvDTE.DTE));
        if (dte == null)
        {
          throw new Exception("Could not get DTE object from DTE global service.");
        }
        dte.ExecuteCommand("View.SolutionExplorer");
      }
      catch (Exception ex)
      {
        // The failure is reported as information only and is never rethrown, so opening the
        // project continues.
        if (Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SStatusReportService)) is IStatusReportService statusReportService)
        {
          statusReportService.ReportStatus(new Status(
           21500,
           StatusSeverity.Information,
           string.Format("Could not open the Solution Explorer. {0}", ex.Message),
           ex.InnerException));
        }
      }
    }

    /// <summary>
    /// Closes the existing solution.
    /// </summary>
    public static void CloseExistingSolution()
    {
      try
      {
        EnvDTE.DTE dte = (EnvDTE.DTE)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(EnvDTE.DTE));
        if (dte == null)
        {
          throw new Exception("Could not get DTE object from DTE global service.");
        }

        // Check if any solution is existing and is open, then close without saving
        if (dte.Solution != null && dte.Solution.IsOpen)
        {
          // Passing false closes without saving, so unsaved changes in the open solution are
          // discarded.
          dte.Solution.Close(false);
        }
      }
      catch (Exception ex)
      {
        // Only the inner exception is chained, not ex itself. The outer exception's stack trace is
        // lost.
        throw new Exception(string.Format("Failed to close existing solution. {0}", ex.Message), ex.InnerException);
      }
    }

    /// <summary>
    /// Add solution to MRU list.
    /// </summary>
    /// <param name="solutionFilePath">solution file path</param>
    public static void AddToProjectMruList(string solutionFilePath)
    {
      try
      {
        if (Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SStartPageMRUListService)) is IStartPageMRUListService startPage)
        {
          startPage.Add(solutionFilePath);
        }
      }
      catch (Exception ex)
      {
        // A null path is shown as empty text in the message. An MRU failure is informational only.
        IStatus status = new Status(
          15000,
          StatusSeverity.Information,
          string.Format("Failed to add solution '{0}' to the MRU list. {1}", solutionFilePath ?? string.Empty, ex.Message),
          ex.InnerException);

        IStatusReportService statusReportService = ATServiceProvider.StatusService;
        statusReportService?.ReportStatus(status);
      }
    }

    /// <summary>
    /// Gets the project template data based on the 
    /// verifies project Guid and finds for a project with  matching Id 'exampleProjectId' 
    /// in the DistributionProjects data model nodes.
    /// And if Guid is not equal to example project then gets the project from Boards
    /// </summary>
    /// <param name="asfDistribution">Monitor for which Ids to load is meant</param>
    /// <param name="exampleProjectId">The example project ID</param>
    /// <returns>Monitor data model project node</returns>
    public static ProjectTemplateData GetProjectTemplateData(AsfDistribution asfDistribution, string exampleProjectId)
    {
      // Example projects take precedence over board projects that have the same id.
      var result = asfDistribution.GetExampleProject(exampleProjectId);
      return result ?? asfDistribution.GetBoardProject(exampleProjectId);
    }

    /// <summary>
    /// Determines whether [are all dependencies installed] [the specified distribution identifier].
    /// </summary>
    /// <param name="distributionID">The distribution identifier.</param>
    /// <param name="asfVersion">The asf version.</param>
    /// <returns>true if [are all dependencies installed] [the specified distribution identifier]; otherwise, false.</returns>
    public static bool AreAllDependenciesInstalled(string distributionID, string asfVersion)
    {
      // The outer catch reports nothing and returns false, for example when the extension or its
      // script object is missing. The caller then sees the same result as for missing
      // dependencies.
      var result = false;
      try
      {
        Extension extension = AsfExtensionManager.Instance.GetExtension(distributionID, asfVersion);
        // Each entry is expected to be a Python tuple of (id, version). A duplicate id makes
        // Dictionary.Add throw, and the catch below then returns false without reporting anything.
        PythonList missingDependencies = extension.ExtensionObject.get_missing_dependencies();
        IDictionary<string, string> missingDependencyDictionary = new Dictionary<string, string>();
        foreach (PythonTuple missingDependency in missingDependencies)
        {
          missingDependencyDictionary.Add(missingDependency[0].ToString(), missingDependency[1].ToString());
        }

        if (missingDependencyDictionary.Count == 0)
        {
          result = true;
        }

        if (result == false)
        {
          // The message starts with one newline, and each entry adds another, so the list is set
          // off from the resource text by a blank line. Each entry appears as "id (version)".
          var missingExtensionIdsVersions = "\n";
          foreach (var missingDependency in missingDependencyDictionary)
          {
            missingExtensionIdsVersions += string.Format("\n" + missingDependency.Key + " (" + missingDependency.Value + ")");
          }

          // The concatenated text is passed to string.Format as a format string, so a brace in the
          // resource text or a dependency id would make Format throw. That exception falls into
          // the catch and yields false with no dialog.
          var status = new Status(14000, StatusSeverity.Warning, string.Format(Resources.DependentExtensionsAreNotInstalled + missingExtensionIdsVersions));
          status.InteractiveMessageTitle = Resources.ProjectCreationFailed;
          var statusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
          statusReportService?.ReportStatusInteractive(status);
        }

        return result;
      }
      catch (Exception)
      {
        return result;
      }
    }

    /// <summary>
    /// Sets the custom distribution if exists.
    /// </summary>
    /// <param name="asfDistribution">The asf distribution.</param>
    /// <param name="project">The project.</param>
    public static void SetCustomDistributionIfExists(AsfDistribution asfDistribution, EnvDTE.Project project)
    {
      if (asfDistribution.IsCustomDistribution() && asfDistribution is DirectoryBasedAsfDistribution)
      {
        project.GetProject().AddCustomDistributionFilesAsLink = ExampleProjectActionBuilder.GlobalCanAddAsLink;
      }
    }

    /// <summary>
    /// Set the Asf Version
    /// </summary>
    /// <param name="project">The Project.</param>
    public static void SetAsfVersion(EnvDTE.Project project)
    {
      var avrProjectNode = project.Object as AvrProjectNode;
      if (avrProjectNode != default(AvrProjectNode))
      {
        SetAsfVersion(new AsfProject(avrProjectNode));
      }
    }

    /// <summary>
    /// Set the Asf Version
    /// </summary>
    /// <param name="asfProjectNode">The Project.</param>
    public static void SetAsfVersion(AsfProject asfProjectNode)
    {
      // A project whose config lacks the framework entry keeps its current version text. The
      // config is read twice, once to check and once to fetch.
      if (!asfProjectNode.GetProjectFrameworkConfig().ExtensionsUsed.ContainsKey(GlobalNames.AsfContentId))
      {
        return;
      }

      var version = asfProjectNode.GetProjectFrameworkConfig().ExtensionsUsed[GlobalNames.AsfContentId].Version;
      asfProjectNode.SetAsfVersionText(version);
    }

    /// <summary>
    /// Executes the project actions.
    /// </summary>
    /// <param name="project">The project.</param>
    /// <param name="exampleProjectActionBuilder">The example project action builder.</param>
    /// <param name="deleteMainFile">if set to <c>true</c> [delete main file].</param>
    public static void ExecuteProjectActions(EnvDTE.Project project, ExampleProjectActionBuilder exampleProjectActionBuilder, bool deleteMainFile)
    {
      // Cleaning happens before any action runs, so actions copy into a project that no longer
      // holds the template's default items.
      if (deleteMainFile)
      {
        CleanProjectItems(project, exampleProjectActionBuilder);
      }

      // Failures here are swallowed on purpose so every action gets a first pass. Each failed
      // action is kept for exactly one retry after the project is saved. The first exception is
      // discarded, and only the retry's error is logged.
      List<IModuleActionInfo> errorExecezing = new List<IModuleActionInfo>();
      // Process the actions
      foreach (IModuleActionInfo action in exampleProjectActionBuilder.Actions)
      {
        try
        {
          // Very important to process the log error information
          action.ActionExecutor.Execute(project);
        }
        catch 
        {
          // The failing action is retried later in the same order, after all other actions have
          // run. An action that depends on one that ran after it can therefore succeed on the
          // second pass.
          errorExecezing.Add(action);
        }
      }

      // Save all files after copying
      project.Save(string.Empty);

      // Process again the the failed actions
      // There are 2 main reasons for errors:
      //  - Custom Distribution based projects (/archives colision - creating archive while it's exploded as directory)
      //  - Copying read-only files.
      foreach (IModuleActionInfo action in errorExecezing)
      {
        try
        {
          // Very important to process the log error information
          action.ActionExecutor.Execute(project);
        }
        catch (Exception ex)
        {
          string logMsg = ex.Message + ex.InnerException;
          // Update the log
          action.Log = new ModuleActionLogInfo() { Status = LogStatus.ERROR, StatusDescription = logMsg };

          // Log the message
          Logger.LogMessage(MessageCategory.Error, logMsg);
        }
      }


      // Save all files after copying
      project.Save(string.Empty);
    }

    /// <summary>
    /// Constructs example or board project action builder.
    /// </summary>
    /// <param name="distributionId">The distribution id.</param>
    /// <param name="asfVersion">The current version id.</param>
    /// <param name="exampleProjectId">The example project id.</param>
    /// <returns>ExampleProjectActionBuilder instance.</returns>
    public static ExampleProjectActionBuilder ConstructExampleOrBoardProjectActionBuilder(string distributionId, string asfVersion, string exampleProjectId, string deviceName, bool add = true)
    {
      return ConstructExampleOrBoardProjectActionBuilder(AsfDistributionManager.Instance.GetVersion(distributionId, asfVersion), asfVersion, exampleProjectId, deviceName, add);
    }

    /// <summary>
    /// Constructs the example or board project action builder.
    /// </summary>
    /// <param name="asfDistribution">The asf distribution.</param>
    /// <param name="asfVersion">The current version id.</param>
    /// <param name="exampleProjectId">The example project id.</param>
    /// <returns>ExampleProjectActionBuilder instance.</returns>
    public static ExampleProjectActionBuilder ConstructExampleOrBoardProjectActionBuilder(AsfDistribution asfDistribution, string asfVersion, string exampleProjectId, string deviceName, bool add = true)
    {
      ExampleProjectActionBuilder exampleProjectActionBuilder = null;

      // Get the Project Template Data from the Version object model nodes
      var projectTemplateData = GetProjectTemplateData(asfDistribution, exampleProjectId);
      if (projectTemplateData != default(ProjectTemplateData))
      {
        // The template data is cloned so that filling in the device does not change the shared
        // distribution model used by later calls.
        var cloneProjectTemplateData = projectTemplateData.Clone();
        // The caller's device is used only when the template names none; a template-specified
        // device always wins.
        if (string.IsNullOrEmpty(cloneProjectTemplateData.Device))
        {
          cloneProjectTemplateData.Device = deviceName;
        }

        exampleProjectActionBuilder = new ExampleProjectActionBuilder(cloneProjectTemplateData, add, asfDistribution.IsCustomDistribution());
        exampleProjectActionBuilder.LoadProjectData(asfDistribution.ExtensionWrapper.Scope);
      }
      else
      {
        Status status = new Status(15000, StatusSeverity.Information, string.Format("Failed to obtain project template of id '{0}' and Asf version {1}", exampleProjectId, asfVersion));
        IStatusReportService statusReportService = ATServiceProvider.StatusService;
        statusReportService?.ReportStatus(status);
      }

      // This is null when the id matches neither an example nor a board project. Callers must
      // check for null before use.
      return exampleProjectActionBuilder;
    }

    /// <summary>
    /// Invokes an action on the UI/main thread.
    /// </summary>
    /// <param name="action">The action to invoke.</param>
    public static void RunActionOnMainThread(Action action)
    {
      // Dispatcher.Invoke blocks until the action finishes, so a caller on a background thread
      // waits. Application.Current must not be null.
      if (Application.Current.Dispatcher != null)
      {
        Application.Current.Dispatcher.Invoke(action);
      }
      else
      {
        action.Invoke();
      }
    }

    /// <summary>
    ///  Setting Project dependency using Build dependencies.
    /// </summary>
    /// <param name="project">Project that requires dependency.</param>
    /// <param name="referenceProject">Project to add as depandency.</param>
    public static void SetProjectDependency(EnvDTE.Project project, EnvDTE.Project referenceProject)
    {
      // Use BuildDependencies to add required dependency projects
      EnvDTE.BuildDependency buildDependency = project.DTE.Solution.SolutionBuild.BuildDependencies.Item(project.UniqueName);
      // This is a no-op when the project is not in the solution's build dependency list.
      if (buildDependency != null)
      {
        buildDependency.AddProject(referenceProject.UniqueName);
      }
    }

    /// <summary>
    /// Addes the referce project either as package reference 
    /// or project reference based on the DistributionProjectsModulesModule
    /// ModuleAreaType and other flags determining its approriate type.
    /// </summary>
    /// <param name="project">Project that requires a reference.</param>
    /// <param name="referenceProject">Project to add as reference.</param>
    public static void AddAsReference(EnvDTE.Project project, EnvDTE.Project referenceProject)
    {
      var projectToBeReferenced = referenceProject.Object as AvrProjectNode;
      var avrProjectNode = project.Object as AvrProjectNode;

      // The exception's parameter-name slot carries the message text here.
      if (avrProjectNode == null || projectToBeReferenced == null)
      {
        throw new ArgumentNullException("Not a valid AvrProjectNode");
      }

      // Get the full path of the project to be referenced
      string referenceProjectPath = Path.Combine(projectToBeReferenced.ProjectFolder, projectToBeReferenced.ProjectFile);

      // Relative folder needs to be calculated to the directory of the Solution file.
      string parentDir = Path.GetDirectoryName(Teltarex.Studio.Utilities.Shell.ShellServices.DTE().Solution.FullName);
      // The trailing separator makes Uri treat the solution folder as a directory. Without it, the
      // last folder name would count as a file and drop out of the relative result. For example,
      // solution dir "C:\s\" and reference "C:\s\lib\lib.cproj" give "lib/lib.cproj", which
      // becomes "../lib/lib.cproj" after the prefix.
      var relativeFolder = GetRelativePath(referenceProjectPath, parentDir + Path.DirectorySeparatorChar);

      // Initialize the dependency node
      var referenceItem = new VSCOMPONENTSELECTORDATA()
      {
        bstrTitle = projectToBeReferenced.ProjectName,
        bstrFile = GetReferencedProjectBaseDirectory(avrProjectNode, relativeFolder),
        bstrProjRef = projectToBeReferenced.ProjectIDGuid + "|" + relativeFolder,
        type = VSCOMPONENTTYPE.VSCOMPONENTTYPE_Project
      };

      // Add projet node to dependency list for compilation for active project
      avrProjectNode.GetReferenceContainer().AddReferenceFromSelectorData(referenceItem, null);
    }

    /// <summary>
    /// Adds the framework configuration provided from asf.xml who have been added
    /// to the existing framework config specified in the current Project.
    /// </summary>
    /// <param name="exampleProjectActionBuilder">Example project action builder.</param>
    /// <param name="projectFrameworkConfig">The project framework configuration from asf.xml.</param>
    /// <param name="existingFrameworkConfig">The existing framework configuration for the project.</param>
    /// <returns>Combined frameowrk configuration combining example action framework configuration to the existing one.</returns>
    private static ProjectFrameworkConfig AddInFrameworkConfig(ExampleProjectActionBuilder exampleProjectActionBuilder, ProjectFrameworkConfig projectFrameworkConfig, ProjectFrameworkConfig existingFrameworkConfig)
    {
      // Add information about imported files
      foreach (var importFile in projectFrameworkConfig.ImportedFiles.Where(importFile => !existingFrameworkConfig.ImportedFiles.ContainsKey(importFile.Key)))
      {
        existingFrameworkConfig.ImportedFiles.Add(importFile.Key, importFile.Value);
      }

      // Add information about selected options
      foreach (var selectedOptions in projectFrameworkConfig.SelectedOptions.Where(selectedOptions => !existingFrameworkConfig.SelectedOptions.ContainsKey(selectedOptions.Key)))
      {
        existingFrameworkConfig.SelectedOptions.Add(selectedOptions.Key, selectedOptions.Value);
      }

      // Add information about Configuration info
      foreach (var configurationInfo in projectFrameworkConfig.ConfigurationInfo.Where(configurationInfo => !existingFrameworkConfig.ConfigurationInfo.ContainsKey(configurationInfo.Key)))
      {
        existingFrameworkConfig.ConfigurationInfo.Add(configurationInfo.Key, configurationInfo.Value);
      }

      // Add information about extension used
      foreach (var extensionInfo in projectFrameworkConfig.ExtensionsUsed.Where(extensionInfo => !existingFrameworkConfig.ExtensionsUsed.ContainsKey(extensionInfo.Key)))
      {
        existingFrameworkConfig.ExtensionsUsed.Add(extensionInfo.Key, extensionInfo.Value);
      }

      // Add board info
      existingFrameworkConfig.BoardInfo = projectFrameworkConfig.BoardInfo;

      // Add project info
      existingFrameworkConfig.ProjectInfo = projectFrameworkConfig.ProjectInfo;

      existingFrameworkConfig.HelpFileUrl = exampleProjectActionBuilder.ProjectTemplateData.HelpUrl;
      existingFrameworkConfig.HelpFilePath = exampleProjectActionBuilder.ProjectTemplateData.HelpPath;

      return existingFrameworkConfig;
    }

    /// <summary>
    /// Removes the framework configuration provided from asf.xml from the existing framework 
    /// configuration specified in the current Project.
    /// </summary>
    /// <param name="projectFrameworkConfig">The project framework configuration from asf.xml.</param>
    /// <param name="existingFrameworkConfig">The existing framework configuration for the project.</param>
    /// <returns>Combined frameowrk configuration combining example action framework configuration to the existing one.</returns>
    private static ProjectFrameworkConfig RemoveInFrameworkConfig(ProjectFrameworkConfig projectFrameworkConfig, ProjectFrameworkConfig existingFrameworkConfig)
    {
      // Remove information about imported files
      foreach (var importFile in projectFrameworkConfig.ImportedFiles.Where(importFile => existingFrameworkConfig.ImportedFiles.ContainsKey(importFile.Key)))
      {
        existingFrameworkConfig.ImportedFiles.Remove(importFile.Key);
      }

      // Remove information about selected options
      foreach (var selectedOptions in projectFrameworkConfig.SelectedOptions.Where(selectedOptions => existingFrameworkConfig.SelectedOptions.ContainsKey(selectedOptions.Key)))
      {
        existingFrameworkConfig.SelectedOptions.Remove(selectedOptions.Key);
      }

      // Remove information about Configuration info
      foreach (var configurationInfo in projectFrameworkConfig.ConfigurationInfo.Where(configurationInfo => existingFrameworkConfig.ConfigurationInfo.ContainsKey(configurationInfo.Key)))
      {
        existingFrameworkConfig.ConfigurationInfo.Remove(configurationInfo.Key);
      }

      // Remove board info
      existingFrameworkConfig.BoardInfo = null;

      // Remove project info
      existingFrameworkConfig.ProjectInfo = null;

      // Remove help file urls
      existingFrameworkConfig.HelpFileUrl = string.Empty;
      existingFrameworkConfig.HelpFilePath = string.Empty;
      return existingFrameworkConfig;
    }

    /// <summary>
    /// Cleans the project items.
    /// </summary>
    /// <param name="project">The project.</param>
    /// <param name="exampleProjectActionBuilder">The example project action builder.</param>
    private static void CleanProjectItems(EnvDTE.Project project, ExampleProjectActionBuilder exampleProjectActionBuilder)
    {
      ExampleProjectItemsCleaner exampleProjectItemsCleaner = new ExampleProjectItemsCleaner(project, exampleProjectActionBuilder.IsApplicationModuleFromAsf);
      exampleProjectItemsCleaner.ExcuteActions();
    }

    /// <summary>
    /// Gets the referenced project file.
    /// </summary>
    /// <param name="avrProjectNode">The avr project node.</param>
    /// <param name="path">The path.</param>
    /// <returns>Proper path.</returns>
    private static string GetReferencedProjectBaseDirectory(AvrProjectNode avrProjectNode, string path)
    {
      // The relative path starts with the "../" that GetRelativePath added, so it is resolved
      // against the referencing project's folder. GetFullPath collapses the ".." segments, and
      // GetDirectoryName then strips the project file name, leaving only its folder.
      var combinedPath = Path.Combine(avrProjectNode.ProjectMgr.ProjectFolder, path);
      var referencedProjectFile = Path.GetFullPath(combinedPath);

      return Path.GetDirectoryName(referencedProjectFile);
    }

    /// <summary>
    /// Gets the relative path.
    /// </summary>
    /// <param name="obsolutePath">The obsolute path.</param>
    /// <param name="relativeToPath">The relative to path.</param>
    /// <returns>Proper path.</returns>
    private static string GetRelativePath(string obsolutePath, string relativeToPath)
    {
      // Both arguments must be absolute paths, because the Uri(string) constructor throws
      // UriFormatException on a relative path. A relative path from MakeRelativeUri comes back
      // URI-escaped with forward slashes, so it is unescaped before use.
      Uri oPath = new Uri(obsolutePath);
      Uri rtPath = new Uri(relativeToPath);
      string result = Uri.UnescapeDataString(rtPath.MakeRelativeUri(oPath).ToString());
      // When the two paths share no common root, MakeRelativeUri returns the absolute URI of the
      // target, which is passed through unchanged. Any truly relative result gets one extra "../"
      // prepended, because the caller resolves it from the project folder rather than from the
      // solution folder it was computed against.
      if (Path.IsPathRooted(result))
        return result;
      else
        return "../" + result;
    }
  }
}
