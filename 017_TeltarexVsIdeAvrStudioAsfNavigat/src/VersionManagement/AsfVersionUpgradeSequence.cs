namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement
{
    using Project = EnvDTE.Project;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using Teltarex.Studio.Services;
	using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
	using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;
	using Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.ConversionLog;
	using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
	using Teltarex.VsIde.AvrStudio.Project.Management;
	using EnvDTE;
	using Microsoft.VisualStudio.Shell;
	using Microsoft.VisualStudio.Shell.Interop;
	using Microsoft.VisualStudio.Project;

	/// <summary>
	/// Class for performing ASF version upgrade.
	/// </summary>
	public class AsfVersionUpgradeSequence
	{
		#region Constructor, Event Declarations and Properties

		/// <summary>
		/// The framework project node
		/// </summary>
		private AsfProject projectNode;

		/// <summary>
		/// The folder of the project
		/// </summary>
		private string projectFolderPath;

		/// <summary>
		/// Unique name of the the VS project
		/// </summary>
		private string uniqueProjectName;

		/// <summary>
		/// Extension part of the unique name of the project.
		/// </summary>
		private string uniqueExtensionName;

		/// <summary>
		/// Action that fetches the data needed for the upgrade.
		/// </summary>
		private TryGetFunc<AsfUpgradeData> upgradeDataFetcher;

		/// <summary>
		/// The ASF version to which the project is being upgraded.
		/// </summary>
		private AsfVersion targetVersion;

		/// <summary>
		/// The project hierarchy
		/// </summary>
		private IVsHierarchy projectHierarchy;

		/// <summary>
		/// The backup path
		/// </summary>
		private string backupPath;

		/// <summary>
		/// Delegate to invoke to handle missing module.
		/// </summary>
		private Func<IEnumerable<Module>, bool> missingModulesHandler;

		/// <summary>
		/// ASF distribution ID to which the source and target ASF version for the upgrade operation belongs.
		/// </summary>
		private readonly string distributionId;

		/// <summary>
		/// Encapsulates upgrade operation logging.
		/// </summary>
		private UpgradeLogger upgradeLogger;

		/// <summary>
		/// Data needed for the upgrade, as fetched from the user.
		/// </summary>
		private AsfUpgradeData _upgradeData;

		/// <summary>
		/// Event raised when framework version upgrade process starts
		/// </summary>
		public event EventHandler<EventArgs> UpgradeStarted;

		/// <summary>
		///  Event raised when framework version upgrade completes.
		/// </summary>
		public event EventHandler<EventArgs> UpgradeCompleted;

		/// <summary>
		/// Event occurs when backup process of project started
		/// </summary>
		public event EventHandler<EventArgs> BackupStarted;

		/// <summary>
		/// Event occurs when backup process of project ended
		/// </summary>
		public event EventHandler<EventArgs> BackupCompleted;

		/// <summary>
		/// Event occurs when Reloading the project started after making project backup
		/// </summary>
		public event EventHandler<EventArgs> ReloadProjectStarted;

		/// <summary>
		/// Event occurs when Reloading the project ended after making project backup
		/// </summary>
		public event EventHandler<EventArgs> ReloadProjectEnded;

		/// <summary>
		/// Event raised when Checking for missing modules.
		/// </summary>
		public event EventHandler<EventArgs> CheckingForMissingModules;

		/// <summary>
		/// Event raised when Removing Modules from the existing version starts.
		/// </summary>
		public event EventHandler<EventArgs> RemoveModulesFromPreviousVersionStarted;

		/// <summary>
		/// Event raised when Removing Modules from the existing version completes.
		/// </summary>
		public event EventHandler<EventArgs> RemoveModulesFromPreviousVersionCompleted;

		/// <summary>
		/// Event raised when ASF version of the project is updated.
		/// </summary>
		public event EventHandler<EventArgs> AsfVersionUpdated;

		/// <summary>
		/// Event raised when new modules are added to the new version starts.
		/// </summary>
		public event EventHandler<EventArgs> AddModulesInNewVersionStarted;

		/// <summary>
		/// Event raised when new modules are added to the new version completes.
		/// </summary>
		public event EventHandler<EventArgs> AddModulesInNewVersionCompleted;

		/// <summary>
		/// Event raised before start,in-between and after execution of any operation.
		/// </summary>
		public event FrameworkOperationExecutionStatusChangedEventHandler OperationStatusChanged;

        /// <summary>
        /// Event raised when any fatal exception occurs while invoking the run.
        /// </summary>
        public event EventHandler<ErrorEventArgs> FatalErrorOccurred;

		/// <summary>
		/// Initializes a new instance of the <see cref="AsfVersionUpgradeSequence"/> class.
		/// </summary>
		/// <param name="projectNode">The solution explorer project hierarchy node.</param>
		/// <param name="upgradeDataFetcher">Delegate to invoke to get Upgrade data.</param>
		/// <param name="missingModulesHandler">Delegate to invoke to handle missing modules.</param>
		/// <param name="targetVersion">ASF version to upgrade to.</param>
		/// <param name="distributionId">Current distribution of ASF.</param>
		public AsfVersionUpgradeSequence(
			AsfProject projectNode,
			TryGetFunc<AsfUpgradeData> upgradeDataFetcher,
			Func<IEnumerable<Module>, bool> missingModulesHandler,
			AsfVersion targetVersion,
			string distributionId)
		{
			this.distributionId = distributionId;
			this.targetVersion = targetVersion;
			this.projectNode = projectNode;

			this.projectFolderPath = ((ProjectNode)projectNode.Node).ProjectFolder;

			this.uniqueProjectName = ((Project)((HierarchyNode)projectNode.Node).GetAutomationObject()).UniqueName;
			this.uniqueExtensionName = Path.GetExtension(this.uniqueProjectName);

			this.upgradeDataFetcher = upgradeDataFetcher;
			this.missingModulesHandler = missingModulesHandler;

			this.upgradeLogger = new UpgradeLogger(this.projectNode.GetAsfVersionText(), targetVersion.VersionText, this.projectFolderPath);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Start the upgrade process.
		/// </summary>
		public void RunAsync()
		{
			// Runs on the calling thread before the worker starts, so unload, backup and reload
			// finish before Run begins; InitUpgradeData must have been called first or
			// BackupAndLoadProject throws because _upgradeData is still null.
			this.BackupAndLoadProject();

			// Start version upgrade in an independent thread
			System.Threading.Thread runner = new System.Threading.Thread(() =>
			{
				try
				{
					this.Run();
				}
				catch (Exception exception)
				{
					// Run rethrows after logging, so this handler is the only place a failure on
					// the worker thread is reported; without it the exception would be unhandled
					// on a background thread and end the process.
					this.RaiseFatalErrorOccurred(exception);
				}
			});
			// The worker is set to STA because the upgrade touches IDE automation objects; the
			// apartment state has to be set before Start, since it cannot be changed once the
			// thread is running.
			runner.SetApartmentState(ApartmentState.STA);
			runner.Start();
		}

		/// <summary>
		/// Run sequence of tasks to perform framework version upgrade.
		/// </summary>
		public void Run()
		{
			this.RaiseUpgradeStarted();

			try
			{
				// The upgrader is given projectNode as it stands at this point, which is the
				// instance rebuilt by LoadProject, not the one passed to the constructor.
				var upgrader = new AsfVersionUpgrader(this.projectNode, this.missingModulesHandler, this.upgradeLogger, this.distributionId);
				this.SubscribeToVersionUpgraderEvents(upgrader);
				upgrader.Upgrade(this.targetVersion);
			}
			catch (Exception exception)
			{
				this.upgradeLogger.Log("Upgrade failed with error: " + exception.ToString());
				throw;
			}
			finally
			{
				// Save and UpgradeCompleted run on both success and failure, so listeners always
				// get a completed event even when the upgrade throws, and the log file always
				// includes the error line.
				this.upgradeLogger.Save();
				this.RaiseUpgradeCompleted();
			}
		}

		/// <summary>
		/// Unload the project and fetch the upgrade data.
		/// </summary>
		/// <returns>true if project upgrade should continue.</returns>
		public bool InitUpgradeData()
		{
			// Unload project BEFORE asking user to choose backup path
			// otherwise project still holds extension and fails to unload
			// causing ASF upgrade failure.
			this.UnloadProject();

			// The fetcher's result decides whether the sequence continues; _upgradeData is filled
			// only through this out argument.
			if (!this.upgradeDataFetcher(out _upgradeData))
			{
				// User wants to exit upgrade, load project so nothing bad happens with project
				// after ASF is upgraded.
				this.LoadProject();
				return false;
			}

			return true;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Backup the project if needed and reload it.
		/// </summary>
		private void BackupAndLoadProject()
		{
			// Guards against RunAsync being called without a successful InitUpgradeData.
			if (this._upgradeData == null)
			{
				throw new ApplicationException("ASF Upgrade data is null");
			}

			if (this._upgradeData.BackupChosen)
			{
				// Backups always go into a fixed "Backup" subfolder of the chosen path;
				// CopyDirectory uses this same path to know which folder to skip.
				this.backupPath = Path.Combine(this._upgradeData.BackupPath, "Backup");
				try
				{
					this.BackupProject(this.backupPath);
				}
				catch (Exception exception)
				{
					this.LoadProject();
					this.RaiseFatalErrorOccurred(exception);
					throw;
				}
			}

			this.LoadProject();
		}

		/// <summary>
		/// Subscribes to version upgrader events.
		/// </summary>
		/// <param name="versionUpgrader">
		/// Upgrader whose events are subscribed.
		/// </param>
		private void SubscribeToVersionUpgraderEvents(AsfVersionUpgrader versionUpgrader)
		{
			versionUpgrader.CheckingForMissingModules += this.RaiseCheckingForMissingModules;
			versionUpgrader.AddModulesInNewVersionStarted += this.RaiseAddModulesInNewVersionStarted;
			versionUpgrader.AddModulesInNewVersionCompleted += this.RaiseAddModulesInNewVersionCompleted;
			versionUpgrader.AsfVersionUpdated += this.RaiseAsfVersionUpdated;
			versionUpgrader.RemoveModulesFromPreviousVersionStarted += this.RaiseRemoveModulesFromPreviousVersionStarted;
			versionUpgrader.RemoveModulesFromPreviousVersionCompleted += this.RaiseRemoveModulesFromPreviousVersionCompleted;
			// The lambda only adapts the upgrader's handler signature to this class's event; none
			// of these handlers are ever unsubscribed, so the upgrader keeps this instance alive
			// for as long as it lives.
			versionUpgrader.OperationStatusChanged += (object sender, FrameworkWizardOperationExecutionStatusEventArgs args) =>
			{
				this.RaiseOperationStatusChanged(args);
			};
		}

		/// <summary>
		/// Backups project into specified folder.
		/// </summary>
		/// <param name="backupPath">Path to upgrade data</param>
		private void BackupProject(string backupPath)
		{
			try
			{
				this.RaiseBackupStarted();

				this.upgradeLogger.Log("Backing up of project started.");

				// The timestamp gives every run its own folder, for example "03-14-2024 09-05-07";
				// hyphens replace slashes and colons, which are not allowed in folder names. Two
				// runs within the same second share a folder, and files in it are overwritten.
				var currentTimeStamp = DateTime.Now.ToString("MM-dd-yyyy HH-mm-ss");
				var currentBackupLocation = Path.Combine(backupPath, currentTimeStamp);

				// Ensure that the backup folder exists
				PackageUtilities.EnsureOutputPath(currentBackupLocation);

				// Copy from source to target directories
				this.CopyDirectory(this.projectFolderPath, currentBackupLocation, backupPath);

				this.upgradeLogger.Log("Project backup completed.");
			}
			catch (Exception exception)
			{
				this.upgradeLogger.Log("Backing up of project failed with error: " + exception.ToString());
				// Rethrows after logging, so a failed backup stops the upgrade; BackupAndLoadProject
				// still reloads the project. BackupCompleted is still raised from the finally block.
				throw;
			}
			finally
			{
				this.RaiseBackupCompleted();
			}
		}

		/// <summary>
		/// Unload the Project
		/// </summary>
		private void UnloadProject()
		{
			this.upgradeLogger.Log("Unloading project");
			// The hierarchy is looked up again by unique name because a handle taken earlier may
			// not match the currently loaded project; ThrowOnFailure turns a failed HRESULT into
			// an exception, so the "complete" log line appears only after a real unload.
			IVsSolution solution = (IVsSolution)Package.GetGlobalService(typeof(IVsSolution));

			Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(solution.GetProjectOfUniqueName(this.uniqueProjectName, out this.projectHierarchy));
			Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(solution.CloseSolutionElement((uint)__VSSLNCLOSEOPTIONS.SLNCLOSEOPT_UnloadProject, this.projectHierarchy, (uint)0));
			this.upgradeLogger.Log("Project unload complete.");
		}

		/// <summary>
		/// Reload the Project - required if files get modified on disk
		/// </summary>
		private void LoadProject()
		{
			try
			{
				this.RaiseReloadProjectStarted();
				this.upgradeLogger.Log("Reloading project after backup.");
						
				var globalService = Package.GetGlobalService(typeof(DTE));

				var dte = globalService as DTE;
				
				try
				{
					if (dte != null)
				    {
				        // The unloaded project has to be selected in Solution Explorer, because
				        // Project.ReloadProject acts on the current selection.
				        foreach (Project project in dte.Solution.Projects)
				        {
				            if (project != null)
				            {
				                string solutionName = dte.Solution.Properties.Item("Name").Value.ToString() + "\\";
				                // This rebuilds the name as "Name\Name" plus the extension, for
				                // example "App\App.cproj". It matches uniqueProjectName only when
				                // the project file sits in a folder of the same name.
				                string projectUniqueName = project.Name + "\\" + project.Name + this.uniqueExtensionName;
				                if (project.IsProjectUnloaded() && projectUniqueName == this.uniqueProjectName)
				                {
				                    dte.Windows.Item(EnvDTE.Constants.vsext_wk_SProjectWindow).Activate();
				                    ((UIHierarchy)dte.ActiveWindow.Object).GetItem(solutionName + project.Name).Select(vsUISelectionType.vsUISelectionTypeSelect);
				                    break;
				                }
				            }
				        }

				        // Runs even when no matching project was found, in which case it acts on
				        // whatever is currently selected.
				        dte.ExecuteCommand("Project.ReloadProject", "");
				    }
				}
				catch
				{
					// Failures in selecting or reloading are only logged here, and execution goes
					// on to look up the hierarchy. If the reload did not happen, the lookup or the
					// cast below can fail, and that failure is caught by the outer handler.
					this.upgradeLogger.Log("ASF Upgrade Failed.");
				}

                IVsSolution solution = (IVsSolution)Package.GetGlobalService(typeof(IVsSolution));
                // The project object is rebuilt from the reloaded hierarchy because the node held
                // before the unload belongs to the closed instance; later steps use this new
                // projectNode.
                solution.GetProjectOfUniqueName(this.uniqueProjectName, out this.projectHierarchy);
                Project tempProject = ProjectUtilities.GetDTEProjectFromVsProject(this.projectHierarchy as IVsProject);
                // If tempProject.Object is not an AvrProjectNode, this passes null to AsfProject.
                projectNode = new AsfProject(tempProject.Object as AvrProjectNode);

				this.upgradeLogger.Log("Project reload complete.");
			}
			catch (Exception exception)
			{
				this.upgradeLogger.Log("Reloading of project after backup failed with error: " + exception.ToString());
				throw;
			}
			finally
			{
				this.RaiseReloadProjectCompleted();
			}
		} 
		
		/// <summary>
		/// Copy Directory from source directory to target directory.
		/// </summary>
		/// <param name="sourcePath">The source path.</param>
		/// <param name="targetPath">The target path.</param>
		/// <param name="backupFolderPath">The backup folder path.</param>
		private void CopyDirectory(string sourcePath, string targetPath, string backupFolderPath)
		{
			// Copy files from sourcePath to targetPath
			foreach (string file in Directory.EnumerateFiles(sourcePath))
			{
				var filename = Path.GetFileName(file);
				var targetFilePath = Path.Combine(targetPath, filename);
				// Existing files are overwritten, so copying into a folder that already exists
				// replaces earlier copies instead of failing.
				File.Copy(file, targetFilePath, true);
			}

			// Copy sub directory by executing same function recursively
			// but do not copy backup folder as it will be created infinitely
			foreach (var dir in Directory.EnumerateDirectories(sourcePath))
			{
				// Skips the backup root so the copy never recurses into its own output. This is a
				// plain, case-sensitive string comparison, so it only works when both paths are
				// written in the same form; backupPath must therefore be built exactly as the
				// enumerated directory path appears.
				if (dir != backupFolderPath)
				{
					var directoryName = Path.GetFileName(dir);
					var targetSubPath = Path.Combine(targetPath, directoryName);

					// create sub directory
					Directory.CreateDirectory(targetSubPath);
					this.CopyDirectory(dir, targetSubPath, backupFolderPath);
				}
			}
		}

		/// <summary>
		/// Raises the operation status changed event.
		/// </summary>
		/// <param name="eventargs">The eventargs.</param>
		public void RaiseOperationStatusChanged(FrameworkWizardOperationExecutionStatusEventArgs eventargs)
		{
			// The handler is copied to a local first, so an unsubscribe on another thread between
			// the null check and the call cannot cause a null dereference. The Raise methods that
			// read the event field twice do not have this guard.
			FrameworkOperationExecutionStatusChangedEventHandler handler = this.OperationStatusChanged;
			if (handler != null)
			{
				handler(this, eventargs);
			}
		}       

		/// <summary>
		/// Raises the UpgradeStarted event
		/// </summary>
		private void RaiseUpgradeStarted()
		{
			if (this.UpgradeStarted != null)
			{
				this.UpgradeStarted(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises the UpgradeCompleted event
		/// </summary>
		private void RaiseUpgradeCompleted()
		{
			if (this.UpgradeCompleted != null)
			{
				this.UpgradeCompleted(this, EventArgs.Empty);
			}
		}
		     
        /// <summary>
        /// Raises the CheckingForMissingModules event
        /// </summary>
        /// <param name="sender">Event fired by</param>
        /// <param name="e">List of missing module</param>
		private void RaiseCheckingForMissingModules(object sender, EventArgs e)
		{
			EventHandler<EventArgs> handler = this.CheckingForMissingModules;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the RemoveModulesFromPreviousVersionStarted event
		/// </summary>
		/// <param name="sender">Event fired by</param>
		/// <param name="e">List of missing module</param>
		private void RaiseRemoveModulesFromPreviousVersionStarted(object sender, EventArgs e)
		{
			EventHandler<EventArgs> handler = this.RemoveModulesFromPreviousVersionStarted;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the RemoveModulesFromPreviousVersionCompleted event
		/// </summary>
		/// <param name="sender">Event fired by</param>
		/// <param name="e">List of missing module</param>
		private void RaiseRemoveModulesFromPreviousVersionCompleted(object sender, EventArgs e)
		{
			EventHandler<EventArgs> handler = this.RemoveModulesFromPreviousVersionCompleted;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the AsfVersionUpdated event
		/// </summary>
		/// <param name="sender">Event fired by</param>
		/// <param name="e">List of missing module</param>
		private void RaiseAsfVersionUpdated(object sender, EventArgs e)
		{
			EventHandler<EventArgs> handler = this.AsfVersionUpdated;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the AddModulesInNewVersionStarted event
		/// </summary>
		/// <param name="sender">Event fired by</param>
		/// <param name="e">List of missing module</param>
		private void RaiseAddModulesInNewVersionStarted(object sender, EventArgs e)
		{
			EventHandler<EventArgs> handler = this.AddModulesInNewVersionStarted;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raises the AddModulesInNewVersionCompleted event
		/// </summary>
		/// <param name="sender">Event fired by</param>
		/// <param name="e">List of missing module</param>
		private void RaiseAddModulesInNewVersionCompleted(object sender, EventArgs e)
		{
			EventHandler<EventArgs> handler = this.AddModulesInNewVersionCompleted;
			if (handler != null)
			{
				handler(this, e);
			}
		}
		
		/// <summary>
		/// Raises the BackupStarted event
		/// </summary>
		private void RaiseBackupStarted()
		{
			if (this.BackupStarted != null)
			{
				this.BackupStarted(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises the BackupCompleted event
		/// </summary>
		private void RaiseBackupCompleted()
		{
			if (this.BackupCompleted != null)
			{
				this.BackupCompleted(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises the ReloadProjectStarted event
		/// </summary>
		private void RaiseReloadProjectStarted()
		{
			if (this.ReloadProjectStarted != null)
			{
				this.ReloadProjectStarted(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises the ReloadProjectCompleted event
		/// </summary>
		private void RaiseReloadProjectCompleted()
		{
			if (this.ReloadProjectEnded != null)
			{
				this.ReloadProjectEnded(this, EventArgs.Empty);
			}
		}
     
        /// <summary>
        /// Raises the FatalErrorOccurred event.
        /// </summary>
        /// <param name="e">Details of exception that occurred.</param>
		private void RaiseFatalErrorOccurred(Exception e)
		{
			if (this.FatalErrorOccurred != null)
			{
				this.FatalErrorOccurred(this, new ErrorEventArgs(e));
			}
		}
		#endregion
    }
}
