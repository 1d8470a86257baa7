/*
 * Keeps the framework version recorded in AVR projects consistent when a project is loaded or
 * opened, or when a new solution is opened. Each of the three solution events gets the EnvDTE
 * project and hands it to one routine that does the work. That routine skips non-AVR projects and
 * migrates projects that still keep a standalone Framework.config next to the project file.
 * Otherwise it fills in a missing version from the raw project property or from the latest known
 * version. As a last step it falls back to the oldest installed version when the recorded version
 * is not among the versions the global IAsfVersionInfoService knows.
 */
using System;
using System.IO;
using System.Linq;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Project;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement
{
	public class AsfProjectMigrationSolutionListener : SolutionListener
	{
		public AsfProjectMigrationSolutionListener(IServiceProvider serviceProviderParameter) : base(serviceProviderParameter)
		{
		}

		/// <summary>
		/// Runs when a placeholder hierarchy is replaced by the loaded one. The root item's
		/// extension object comes from the real hierarchy, and a failing HRESULT throws through
		/// ThrowOnFailure. If the object is not an EnvDTE project, nothing is adjusted.
		/// </summary>
		public override int OnAfterLoadProject(IVsHierarchy stubHierarchy, IVsHierarchy realHierarchy)
		{
			object obj;
			ErrorHandler.ThrowOnFailure(realHierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out obj));
			EnvDTE.Project project = obj as EnvDTE.Project;
			if (project != null) {
				AdjustAsfPropertiesInProject(project);
			}

			return VSConstants.S_OK;
		}
		
		public override int OnAfterOpenProject(IVsHierarchy hierarchy, int added)
		{
			object obj;
			ErrorHandler.ThrowOnFailure(hierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out obj));
			EnvDTE.Project project = (EnvDTE.Project)obj;
			AdjustAsfPropertiesInProject(project);

			return VSConstants.S_OK;
		}

		public override int OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
		{
			// Projects are walked here only for a newly created solution (nonzero flag); with a
			// zero flag this handler does nothing.
			if(IsNewSolution(fNewSolution))
			{
				DTE dte = (DTE) Package.GetGlobalService(typeof(DTE));
				Solution solution = dte.Solution;

				foreach(EnvDTE.Project project in solution.Projects)
				{
					AdjustAsfPropertiesInProject(project);
				}
			}

			return VSConstants.S_OK;
		}

		private static bool IsNewSolution(int fNewSolution)
		{
			return fNewSolution != 0;
		}

		private void AdjustAsfPropertiesInProject(EnvDTE.Project project)
		{
			// Solution folders and other projects that are not AVR projects, whose full name may be
			// empty, hold no framework settings and are skipped.
			if (!(project.Object is AvrProjectNode))
			{
				return;
			}

			// Because of the else-if, a project that is migrated does not also get the
			// missing-version fill. The unknown-version check below still runs for every AVR
			// project either way.
			if (IsOldAsfVersion(project))
			{
				Migrate(project);
			}
			else if (IsAsfVersionMissing(project))
			{
				// The text comes straight from the "AsfVersion" project property. When that is
				// also empty, the latest version from the service is used instead.
				string asfVersionText = GetAsfVerionText(project);
				if (string.IsNullOrEmpty(asfVersionText))
				{
					SetAsfVersionToLatest(project);
				}
				else
				{
					project.SetAsfVersion(asfVersionText);
				}
			}

			// This is the final guard. A version text not listed by GetAllAsfVersions is replaced,
			// and that includes one just copied from the project property.
			if (IsUnknownAsfVersion(project.GetAsfVersion()))
			{
				SetAsfVersionToOldest(project);
			}
		}

		private void Migrate(EnvDTE.Project project)
		{
			MigrateFrameworkConfig(project);

			if (IsUnknownAsfVersion(project.GetAsfVersion()))
			{
				SetAsfVersionToOldest(project);
			}
		}

		private void MigrateFrameworkConfig(EnvDTE.Project project)
		{
			FrameworkConfigMigrator migrator = new FrameworkConfigMigrator(project.GetProject(), GlobalNames.AsfContentId);
			migrator.Migrate();
		}

		/// <summary>
		/// Matching is by exact VersionText, so a null or empty text counts as unknown unless some
		/// listed version has that exact text.
		/// </summary>
		private bool IsUnknownAsfVersion(string versionText)
		{
			IAsfVersionInfoService service = (IAsfVersionInfoService)Package.GetGlobalService(typeof(IAsfVersionInfoService));
			bool asfVersionIsNotFound = !service.GetAllAsfVersions().Any(v => v.VersionText == versionText);
			return asfVersionIsNotFound;
		}

		private void SetAsfVersionToOldest(EnvDTE.Project project)
		{
			IAsfVersionInfoService service = (IAsfVersionInfoService)Package.GetGlobalService(typeof(IAsfVersionInfoService));

			// The first entry of GetInstalledAsfVersions is treated as the oldest. With no
			// installed versions the project's version is left as it was.
			InstalledAsfVersion oldestInstalledVersion = service.GetInstalledAsfVersions().FirstOrDefault();
			if(oldestInstalledVersion != null)
			{ 
				project.SetAsfVersion(oldestInstalledVersion.VersionText);
			}
		}

		/// <summary>
		/// A project counts as old only when both hold: it has no AppBuilder framework config XML,
		/// and a Framework.config file exists in the project file's folder.
		/// </summary>
		private bool IsOldAsfVersion(EnvDTE.Project project)
		{
			string oldAsfFrameworkConfig = Path.Combine(Path.GetDirectoryName(project.FullName), "Framework.config");
			return string.IsNullOrEmpty(project.GetAppBuilderFrameworkConfigXml()) && File.Exists(oldAsfFrameworkConfig);
		}

		private string GetAsfVerionText(EnvDTE.Project project)
		{
			AvrProjectNode node = project.Object as AvrProjectNode;
			if (node != null)
			{
				return node.GetProjectPropertyDispatch("AsfVersion");
			}

			return null;
		}
		
		private bool IsAsfVersionMissing(EnvDTE.Project project)
		{
			return string.IsNullOrEmpty(project.GetAsfVersion());
		}

		/// <summary>
		/// Whatever GetLatestAsfVersion returns is used directly; its VersionText is written
		/// without the known-version check.
		/// </summary>
		private void SetAsfVersionToLatest(EnvDTE.Project project)
		{
			IAsfVersionInfoService service = (IAsfVersionInfoService)Package.GetGlobalService(typeof(IAsfVersionInfoService));
			project.SetAsfVersion(service.GetLatestAsfVersion().VersionText);
		}
	}
}
