/*
 * Lets an automation or test client drive the example-project selection window through one shared,
 * COM-visible instance. Initialize must run first, because every other method reads the stored
 * view and fails without it. Search and close calls are marshalled onto the view's dispatcher. The
 * two query methods read the view model's current tree directly on the calling thread.
 * IsExampleProjectUiLoaded becomes true once the view reports that its projects finished loading,
 * so a caller can poll it before searching.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using Asf.Service.Interface;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.View;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel;
using System.Windows.Threading;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Automation
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ExcludeFromCoverage]
	public class AsfExampleProjectSearchAutomation
	{
		#region Fields
		private ExampleProjectSelectionView _exampleProjectSelectionView;
		/// <summary>
		/// Created eagerly and handed out by Instance; the protected constructor leaves subclasses
		/// as the only other way to make instances.
		/// </summary>
		private static readonly AsfExampleProjectSearchAutomation ExampleProjectsSearchAutomation = new AsfExampleProjectSearchAutomation();
		#endregion

		#region Ctors
		protected AsfExampleProjectSearchAutomation()
		{
		}
		#endregion

		#region Properties
		public bool IsRunFromIntegrationTestContext
		{
			get; set;
		}

		public bool IsExampleProjectUiLoaded
		{
			get; set;
		}

		public static AsfExampleProjectSearchAutomation Instance
		{
			get
			{
				return ExampleProjectsSearchAutomation;
			}
		}

		#endregion

		#region Methods

		public void Initialize(ExampleProjectSelectionView exampleProjectSelectionView)
		{
			_exampleProjectSelectionView = exampleProjectSelectionView;
			// This is a plain assignment, so it replaces any handler the view already held.
			// Nothing in this class resets the loaded flag to false.
			_exampleProjectSelectionView.ProjectLoadCompleted = OnExampleProjectLoadCompleted;
		}

		private void OnExampleProjectLoadCompleted(object sender, EventArgs eventArgs)
		{
			IsExampleProjectUiLoaded = true;
		}
		public void SearchInExampleProject(string searchTerm)
		{
			SearchInExampleProjectUI(searchTerm);
		}

		public void SearchInExampleProjectUI(string searchTerm)
		{
			// Invoke is synchronous, so the caller waits until the UI thread has applied the text
			// at Render priority.
			_exampleProjectSelectionView.Dispatcher.Invoke(DispatcherPriority.Render,
				new Action<string>(_exampleProjectSelectionView.SetSearchText), searchTerm);
		}

		public int GetProjectCountFiltered()
		{
			int result = 0;
			try
			{
				// Sums OrgCount over every organization node. Any exception, such as the current
				// tree not being an AllProjectsTreeViewModel or a null link in the chain, makes
				// the method return 0.
				result =
					((AllProjectsTreeViewModel)_exampleProjectSelectionView.ExampleProjectSelectionViewModel.ExTabViewControlViewModel.SelectedItemModel.CurrExampleProjectTreeViewModel).
					Organizations.Sum(allProjectOrganizationTreeViewItem =>
						allProjectOrganizationTreeViewItem.OrgCount);
				return result;
			}
			catch (Exception)
			{
				return result;
			}
		}

		public ArrayList GetProjectNamesFiltered()
		{
			// This method has no catch, so a wrong tree type or a null link throws to the caller.
			var organizationNode = ((AllProjectsTreeViewModel)_exampleProjectSelectionView.ExampleProjectSelectionViewModel.ExTabViewControlViewModel.SelectedItemModel.CurrExampleProjectTreeViewModel);
			var allOrgNodes = organizationNode.Organizations;
			var examplesInOrg = new System.Collections.Generic.List<ExampleProjectTemplateSelection.ExampleProjectInfo>();
			foreach (var allProjectOrganizationTreeViewItem in allOrgNodes)
			{
				examplesInOrg.AddRange(allProjectOrganizationTreeViewItem.Examples);
			}
			// Keeps only visible examples, in organization order, and returns their names. A name
			// that appears in two organizations is listed twice.
			return new ArrayList(examplesInOrg.Where(
					exampleProjectInfo => exampleProjectInfo.IsVisible)
					.Select(exampleProjectInfo => exampleProjectInfo.ProjectName)
					.ToList());
		}

		public void CloseExampleProjectUI()
		{
			_exampleProjectSelectionView.Dispatcher.Invoke(DispatcherPriority.Render,
				new Action(_exampleProjectSelectionView.Close));
		}
		#endregion
	}
}
