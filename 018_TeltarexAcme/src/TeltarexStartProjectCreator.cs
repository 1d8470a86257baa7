/*
 * Creates a new bare-bones project for the chosen device through the Visual Studio DTE automation
 * model. Create resolves the DTE, closes the open solution unless adding to it, and shows Solution
 * Explorer. It then calls the replaceable BareboneProjectCreator delegate, which defaults to
 * CreateBareBoneProject and depends on the DTE already being resolved.
 */
using System;
using EnvDTE;
using Acme.Utils;
using Acme.DataModel.Model;
using System.Linq;
using Microsoft.Win32;
using Teltarex.Acme.Wizard.Pages.ViewModel;

namespace Teltarex.Acme
{

	public class TeltarexStartProjectCreator
	{
		private DTE _dte;
		private ProjectInfoViewModel acmeProjectCreationInfo;
		private CmsisPackInfo cmsisPackInfo;

		public TeltarexStartProjectCreator(ProjectInfoViewModel acmeProjectCreationInfo, CmsisPackInfo cmsisPackInfo)
		{
			this.acmeProjectCreationInfo = acmeProjectCreationInfo;
			this.cmsisPackInfo = cmsisPackInfo;
			BareboneProjectCreator = CreateBareBoneProject;
		}

		public Action<ProjectInfoViewModel, string> BareboneProjectCreator { get; set; }

		/// <summary>
		/// Creates Teltarex Start Project
		/// </summary>
		public void Create()
		{
			// Setting the delegate to null turns Create into a no-op.
			if (BareboneProjectCreator == null)
				return;

			//Get DTE object for project creation / Importing.
			GetDteObject();

			//Close Existing solution as new will be opened.
			if (!acmeProjectCreationInfo.AddToSolution)
				DteProjectUtils.CloseExistingSolution();

			//Open SolutionExplorer
			DteProjectUtils.OpenSolutionExplorer();

			BareboneProjectCreator(acmeProjectCreationInfo, cmsisPackInfo.DeviceName);

			var boilerplateProject = _dte.Solution.Projects.Cast<EnvDTE.Project>().FirstOrDefault();
		}
		

		private void CreateBareBoneProject(ProjectInfoViewModel projectCreationInfo, string deviceName)
		{
			var projectZipName = "Avrgcc.zip";
			// Avrgcc.zip with the AvrGcc automation object is the default. Only the compiler value
			// "xc8" switches both to the XC8 template and automation object.
			dynamic automationPackage = _dte.GetObject("AvrGcc.AutomationConfiguration");

			//Add toolchain selection to registry editor
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microchip\Studio\AcmeImporter");
			if (key != null)
			{
				key.SetValue("compiler", projectCreationInfo.SelectedCompiler);
			}

			switch (projectCreationInfo.SelectedCompiler)
			{
				case "xc8":
					projectZipName = "xc8cprojecttemplate.zip";
					automationPackage = _dte.GetObject("XC8Project.Automation");
					break;

				default:
					break;
			}

			// Configuring device before project creation
			automationPackage.NewProjectDeviceName = deviceName;

			DteProjectUtils.CreateNewProject(projectZipName, "CandCPP", projectCreationInfo.ProjectDirectory,
				projectCreationInfo.ProjectName, projectCreationInfo.SolutionName, projectCreationInfo.AddToSolution, projectCreationInfo.SelectedCompiler);
		}


		private void GetDteObject()
		{
			// The DTE is fetched once and cached; if the service is unavailable, an exception is
			// thrown rather than leaving it null.
			if (_dte == null)
			{
				_dte = (EnvDTE.DTE)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(EnvDTE.DTE));
			}
			if (_dte == null)
			{
				throw new Exception("Could not get DTE object from DTE global service.");
			}
		}

	}

}
