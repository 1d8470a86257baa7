/*
 * Reacts to Visual Studio IDE events by resetting diagnostics and, on a clean, deleting generated
 * VSIX output. At build start, when the debugger enters run mode, when a solution opens or closes,
 * and when a project is removed, the error list and the FDK package output log are cleared. A
 * clean at solution scope deletes the solution-level staging folder and package, then cleans each
 * project in the solution. A clean at project scope cleans the first selected project. Exceptions
 * raised while deleting are caught and ignored inside the clean helpers.
 */
namespace Fdk.VsixGenerator
{
    using System;
    using System.IO;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using Common;
    using Common.OutputLogger;
    using Common.FdkManifest;
    using EnvDTE;
    using Microsoft.VisualStudio.Project;
    using Microsoft.VisualStudio.Shell;

    /// <summary>
    ///     Provides clean up for our Vsix Files
    /// </summary>
    public partial class EventListener
    {
        private BuildEvents _buildEvents;

        private SolutionEvents _solutionEvents;

        private DebuggerEvents _debuggerEvents;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventListener" /> class.
        /// </summary>
        public EventListener()

        {
            InitializeEventSubscription();
        }

        /// <summary>
        /// Handles the start of a build and cleans the generated packages on a clean action
        /// </summary>
        private void BuildEventsOnBuildBegin(vsBuildScope scope, vsBuildAction action)
        {
            // Clearing happens before the action check, so every build starts with an empty error
            // list and log, not only a clean.
            ErrorListManager.ClearErrorListProvider();
            FdkPackageOutputLogger.Clear();
            // Only a clean action deletes files; other build actions just get the clearing above.
            if (action == vsBuildAction.vsBuildActionClean)
            {
                if (scope == vsBuildScope.vsBuildScopeSolution)
                {
                    CleanSolution();
                }
                else if (scope == vsBuildScope.vsBuildScopeProject)
                {
                    // Project scope acts on the project selected in Solution Explorer; a null
                    // result is handled by CleanProject returning early.
                    CleanProject(ProjectUtilities.GetFirstSelectedProject());
                }
            }
        }

        /// <summary>
        /// The Reason argument is not used; entering run mode resets diagnostics just as a build
        /// start does.
        /// </summary>
        private void DebuggerEventsOnEnterRunMode(dbgEventReason Reason)
        {
            ErrorListManager.ClearErrorListProvider();
            FdkPackageOutputLogger.Clear();
        }

        private void SolutionEventsOpened()
        {
            ErrorListManager.ClearErrorListProvider();
            FdkPackageOutputLogger.Clear();
        }

        private void SolutionEventsAfterClosing()
        {
            ErrorListManager.ClearErrorListProvider();
            FdkPackageOutputLogger.Clear();
        }

        private void SolutionEventsProjectRemoved(Project project)
        {
            ErrorListManager.ClearErrorListProvider();
            FdkPackageOutputLogger.Clear();
        }

        /// <summary>
        /// Removes the per-configuration outputs of one project: for project folder P and active
        /// configuration Debug it deletes P\Debug\Org-ShortName-Version.vsix and
        /// P\Debug\.vsixContents, then removes the asf.xml item under VSIX from the project.
        /// </summary>
        private static void CleanProject(Project project)
        {
            if (project == null)
            {
                return;
            }

            // The cast yields null when the project's automation object is not an AvrProjectNode,
            // so such projects are skipped silently.
            var avrProjectNode = project.Object as AvrProjectNode;
            if (avrProjectNode != null)
            {
                try
                {
                    string vsixContentDirectory = Path.Combine(avrProjectNode.ProjectFolder, avrProjectNode.ConfigurationManager.GetActiveConfigProperties().Name, ".vsixContents");
                    // If no manifest info is found, GetVsixFileName returns an empty name and this
                    // path is the configuration folder itself; File.Exists is false for a
                    // directory, so no package is deleted.
                    string packageFileName = Path.Combine(avrProjectNode.ProjectFolder, avrProjectNode.ConfigurationManager.GetActiveConfigProperties().Name, GetVsixFileName(ProjectUtilities.GetFdkManifestInfo(project)));

                    if (File.Exists(packageFileName))
                    {
                        File.Delete(packageFileName);
                    }

                    // Any exception in the steps above skips the remaining ones, including
                    // removing asf.xml from the project.
                    FileSystemHelper.DirectoryDelete(vsixContentDirectory);

                    // Remove asf.xml item
                    ProjectUtilities.RemoveFileItemFromTheProject(avrProjectNode, project.ProjectItems, "asf.xml", "VSIX", false);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void CleanSolution()
        {
            var dte = (DTE)Package.GetGlobalService(typeof(DTE));
            if (dte != null)
            {
                if (dte.Solution != null)
                {
                    try
                    {
                        // For an unsaved solution the directory is empty, so the solution-level
                        // cleanup is skipped.
                        var solutionPath = SolutionUtilities.GetSolutionDirectory();
                        if (!string.IsNullOrEmpty(solutionPath))
                        {
                            FileSystemHelper.DirectoryDelete(Path.Combine(solutionPath, ".vsixContents"));

                            // The solution package name comes from the manifest at
                            // S\VSIX\extension.xdkmanifest, where S is the solution directory.
                            string vsixMetaManifest = Path.Combine(Path.Combine(solutionPath, "VSIX"), "extension.xdkmanifest");

                            if (File.Exists(vsixMetaManifest))
                            {
                                var packageFilename = Path.Combine(solutionPath, GetVsixFileName(FdkManifestReader.Read(vsixMetaManifest)));

                                if (File.Exists(packageFilename))
                                {
                                    File.Delete(packageFilename);
                                    // Quick clean up, so that new Vsix is generated for changed Asf.xml in solution build
                                }
                            }
                            
                        }

                        // The project loop shares the try block, so a failure in the
                        // solution-level deletions skips every project clean.
                        foreach (Project project in dte.Solution.Projects)
                        {
                            CleanProject(project);
                        }
                    }
                    catch (Exception)
                    {
                        // Probably no file existed that we tried to remove
                    }
                }
            }
        }

        /// <summary>
        /// For Org X, ShortName Lib and Version 1.0 this gives X-Lib-1.0.vsix; null settings give
        /// an empty string.
        /// </summary>
        private static string GetVsixFileName(FdkManifestInfo vsixSettings)
        {
            if (vsixSettings == null)
            {
                return string.Empty;
            }

            return string.Format("{0}-{1}-{2}.vsix", vsixSettings.Org, vsixSettings.ShortName, vsixSettings.Version);
        }
    }
}
